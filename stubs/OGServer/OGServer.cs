// Stand-in for the game's OG server: serves remote configs and takes rate-us feedback, on this machine only.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

public class OGServer {

	private readonly string dataDir;
	private readonly object feedbackLock = new object();
	private readonly List<KeyValuePair<string,string>> feedbacks = new List<KeyValuePair<string,string>>();
	private HttpListener listener;
	private Task loop;

	public OGServer(string dataDir) {
		this.dataDir = dataDir;
	}

	// Each (sku, comment) received so far; a copy, safe to read while serving.
	public List<KeyValuePair<string,string>> Feedbacks {
		get { lock(feedbackLock) return new List<KeyValuePair<string,string>>(feedbacks); }
	}

	// Listens on http://localhost:{port}/ (port 0 = a free loopback port); returns the base url without trailing slash.
	public string Start(int port) {
		if(listener != null) throw new InvalidOperationException("OGServer already started");
		if(port == 0) {
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		var url = "http://localhost:" + port;
		listener = new HttpListener();
		listener.Prefixes.Add(url + "/");
		listener.Start();
		loop = Task.Run(Serve);
		return url;
	}

	public void Stop() {
		if(listener == null) return;
		listener.Close();
		try { loop.Wait(); } catch(AggregateException) {}
		listener = null;
		loop = null;
	}

	private async Task Serve() {
		var l = listener;
		while(l.IsListening) {
			HttpListenerContext ctx;
			try {
				ctx = await l.GetContextAsync();
			} catch(Exception) {
				break; // listener closed
			}
			try {
				Handle(ctx);
			} catch(Exception e) {
				Console.Error.WriteLine("[OGServer] " + e.Message);
				try { Answer(ctx.Response, 500, "Error: " + e.Message); } catch(Exception) {}
			}
		}
	}

	private void Handle(HttpListenerContext ctx) {
		var req = ctx.Request;
		var path = req.Url.AbsolutePath;
		if(path == "/api/get-config" && req.HttpMethod == "GET") {
			Answer(ctx.Response, 200, GetConfig(req.QueryString["key"], req.QueryString["environment"]));
		} else if(path == "/api/post-rateus-feedback" && req.HttpMethod == "POST") {
			string body;
			using(var reader = new StreamReader(req.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
			// The game sends Content-Type text/plain, but the body is a url-encoded form.
			NameValueCollection form = HttpUtility.ParseQueryString(body, Encoding.UTF8);
			AddFeedback(form["sku"] ?? "", form["comment"] ?? "");
			Answer(ctx.Response, 200, "OK");
		} else {
			Answer(ctx.Response, 404, "Not Found");
		}
	}

	private string GetConfig(string key, string environment) {
		var error = string.Format("Error: no config for key [{0}] environment [{1}]", key, environment);
		if(!IsSafeName(key) || !IsSafeName(environment)) return error;
		var file = Path.Combine(dataDir, key + "." + environment + ".xml");
		if(!File.Exists(file)) return error;
		return File.ReadAllText(file);
	}

	private static bool IsSafeName(string s) {
		return !string.IsNullOrEmpty(s) && Regex.IsMatch(s, "^[A-Za-z0-9_-]+$");
	}

	private void AddFeedback(string sku, string comment) {
		lock(feedbackLock) {
			feedbacks.Add(new KeyValuePair<string,string>(sku, comment));
			var line = DateTime.UtcNow.ToString("o") + "\t" + sku + "\t" + comment.Replace("\r", "\\r").Replace("\n", "\\n");
			Directory.CreateDirectory(dataDir);
			File.AppendAllText(Path.Combine(dataDir, "feedback.log"), line + "\n");
		}
	}

	private static void Answer(HttpListenerResponse res, int status, string text) {
		var bytes = Encoding.UTF8.GetBytes(text);
		res.StatusCode = status;
		res.ContentType = "text/plain; charset=utf-8";
		res.ContentLength64 = bytes.Length;
		res.OutputStream.Write(bytes, 0, bytes.Length);
		res.Close();
	}

	// Usage: OGServer [--port N] [--data DIR]; serves until Ctrl+C or a kill, whatever its stdin is.
	public static void Main(string[] args) {
		int port = 5080;
		string data = Directory.Exists(Path.Combine("stubs", "OGServer", "data")) ? Path.Combine("stubs", "OGServer", "data") : "data";
		for(int i = 0; i < args.Length; i++) {
			if(args[i] == "--port" && i + 1 < args.Length) port = int.Parse(args[++i]);
			else if(args[i] == "--data" && i + 1 < args.Length) data = args[++i];
			else { Console.Error.WriteLine("Usage: OGServer [--port N] [--data DIR]"); Environment.Exit(2); }
		}
		var server = new OGServer(data);
		var url = server.Start(port);
		Console.WriteLine(url);
		Console.Out.Flush();

		var done = new ManualResetEvent(false);
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
		done.WaitOne();
		server.Stop();
	}
}
