// Stand-in for the Facebook SDK for Unity (Facebook.Unity), written from the calls in src/OGFacebook.cs. It reaches no network: it answers from the in-memory social graph FB.Graph that the host or a test sets up. Callbacks are invoked synchronously, before the FB call returns; a null callback is allowed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	/// <summary>
	/// This stub uses one non-generic delegate taking IResult for every call. The Facebook SDK for
	/// Unity uses generic FacebookDelegate&lt;T&gt; with a result type per call, such as
	/// ILoginResult or IGraphResult.
	/// </summary>
	public delegate void FacebookDelegate(IResult result);

	public enum HttpMethod { GET, POST, DELETE }
	/// <summary>
	/// The SDK's OGActionType also has TURN, which this stub lacks.
	/// </summary>
	public enum OGActionType { SEND, ASKFOR }

	/// <summary>
	/// The SDK's IResult also has Cancelled and ResultDictionary. In this stub, a cancel appears
	/// only as {"cancelled":true} in RawResult, with Error null.
	/// </summary>
	public interface IResult
	{
		string Error { get; }		// null, or the message of the error object in RawResult
		string RawResult { get; }	// the JSON answer
	}

	public class GraphUser
	{
		public string Id;
		public string Name;
		public string FirstName;
		public string LastName;
		public string Gender;
		public string PictureUrl;
		public int PictureWidth;	// pictures are square: height = width
		public bool IsSilhouette;
		public bool IsAppUser;
		public int? Score;			// null = no score
		public List<string> Friends = new List<string>();	// ids
	}

	public class GraphRequest
	{
		public string Id;
		public string FromId;
		public string ToId;
		public string ActionType;	// "send", "askfor", or null for invites
		public string Data;
		public string ObjectId;
		public string Message;
		public string Title;
		public DateTime CreatedTime;
	}

	public class SocialGraph
	{
		public string MeId;		// the player who logs in
		public Dictionary<string, GraphUser> Users = new Dictionary<string, GraphUser>();	// id -> user
		public Dictionary<string, string> Objects = new Dictionary<string, string>();	// open graph object id -> title
		public List<GraphRequest> Requests = new List<GraphRequest>();
		public bool PlayerCancelsLogin;		// the login dialog: the player cancels instead of granting
		public bool PlayerCancelsDialog;	// request and share dialogs: the player cancels
		public List<string> Stories = new List<string>();	// "namespace:action objectType=objectId"
		public List<string> Shares = new List<string>();	// "toId|url" ("|url" for ShareLink)
		public AccessToken Token;	// null = logged out; kept while the graph lives, as the SDK keeps its token across restarts
		public int LastId;			// new request, story and token ids count up from here

		public string NewId()
		{
			LastId++;
			return LastId.ToString(CultureInfo.InvariantCulture);
		}

		public GraphUser Find(string id)
		{
			GraphUser user;
			if (id != null && Users.TryGetValue(id, out user))
				return user;
			return null;
		}
	}

	public class AccessToken
	{
		public AccessToken(string tokenString, DateTime expirationTime, IEnumerable<string> permissions)
		{
			TokenString = tokenString;
			ExpirationTime = expirationTime;
			Permissions = permissions == null ? new HashSet<string>() : new HashSet<string>(permissions);
		}

		public static AccessToken CurrentAccessToken
		{
			get { return FB.Graph.Token; }
		}

		public string TokenString { get; private set; }
		public DateTime ExpirationTime { get; private set; }
		public HashSet<string> Permissions { get; private set; }	// granted so far
	}

	class Result : IResult
	{
		public string Error { get; set; }
		public string RawResult { get; set; }
	}

	public static class FB
	{
		static SocialGraph s_graph;
		static readonly JsonSerializerOptions s_json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		// The graph answers come from; a new graph has no token, so it is logged out.
		public static SocialGraph Graph
		{
			get
			{
				if (s_graph == null)
					s_graph = new SocialGraph();
				return s_graph;
			}
			set { s_graph = value; }
		}

		public static string AppId { get; private set; }
		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return Graph.Token != null; }
		}

		/// <summary>
		/// Every argument except appId and onInitComplete is ignored here.
		/// </summary>
		public static void Init(string appId, bool cookie, bool logging, bool status, bool xfbml, bool frictionlessRequests, string authResponse, string javascriptSDKLocale, InitDelegate onInitComplete)
		{
			AppId = appId;
			IsInitialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate callback)
		{
			Answer(callback, LogIn(Graph, permissions));
		}

		/// <summary>
		/// This stub grants any listed permission without a dialog, exactly as read login does.
		/// </summary>
		public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate callback)
		{
			Answer(callback, LogIn(Graph, permissions));
		}

		public static void LogOut()
		{
			Graph.Token = null;
		}

		public static void API(string query, HttpMethod method, FacebookDelegate callback)
		{
			Answer(callback, Query(Graph, query ?? string.Empty, method));
		}

		// Invite: no action type, no object.
		public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, FacebookDelegate callback)
		{
			Answer(callback, SendRequests(Graph, message, null, null, to, filters, excludeIds, maxRecipients, data, title));
		}

		// To the given ids.
		public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to, string data, string title, FacebookDelegate callback)
		{
			Answer(callback, SendRequests(Graph, message, actionType, objectId, to, null, null, null, data, title));
		}

		// Friend selector: the player picks every friend that passes the filters, up to maxRecipients.
		public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, FacebookDelegate callback)
		{
			Answer(callback, SendRequests(Graph, message, actionType, objectId, null, filters, excludeIds, maxRecipients, data, title));
		}

		/// <summary>
		/// The title, description and photo are ignored and no dialog appears. Unless the cancel
		/// flag is set, the link is only recorded in Graph.Shares.
		/// </summary>
		public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate callback)
		{
			Answer(callback, Share(Graph, string.Empty, contentURL));
		}

		public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate callback)
		{
			Answer(callback, Share(Graph, toId, link));
		}

		static void Answer(FacebookDelegate callback, Result result)
		{
			if (callback != null)
				callback(result);
		}

		static Result Ok(JsonNode answer)
		{
			Result result = new Result();
			result.RawResult = answer.ToJsonString(s_json);
			return result;
		}

		static Result Fail(string message)
		{
			JsonObject answer = new JsonObject();
			answer["error"] = new JsonObject { ["message"] = message };
			Result result = Ok(answer);
			result.Error = message;
			return result;
		}

		static Result Cancelled()
		{
			return Ok(new JsonObject { ["cancelled"] = true });
		}

		static Result Success()
		{
			return Ok(new JsonObject { ["success"] = true });
		}

		static Result LogIn(SocialGraph g, IEnumerable<string> permissions)
		{
			if (g.PlayerCancelsLogin)
				return Cancelled();
			if (g.Find(g.MeId) == null)
				return Fail("No Facebook user to log in: Graph.MeId is not in Graph.Users");
			if (g.Token == null)
				g.Token = new AccessToken(g.MeId + "-token-" + g.NewId(), DateTime.Now.AddDays(60), null);
			if (permissions != null)
				g.Token.Permissions.UnionWith(permissions);
			g.Token.Permissions.Add("public_profile");	// as the SDK grants it with any login

			JsonArray granted = new JsonArray();
			foreach (string permission in g.Token.Permissions)
				granted.Add(permission);
			JsonObject answer = new JsonObject();
			answer["access_token"] = g.Token.TokenString;
			answer["user_id"] = g.MeId;
			answer["permissions"] = granted;
			answer["expiration_timestamp"] = new DateTimeOffset(g.Token.ExpirationTime).ToUnixTimeSeconds();
			return Ok(answer);
		}

		static Result Query(SocialGraph g, string query, HttpMethod method)
		{
			if (g.Token == null)
				return Fail("An active access token must be used to query information about the current user.");
			GraphUser me = g.Find(g.MeId);
			if (me == null)
				return Fail("The logged in user " + g.MeId + " is not in the graph");

			int q = query.IndexOf('?');
			string path = (q < 0 ? query : query.Substring(0, q)).Trim('/');
			Dictionary<string, string> args = ParseArgs(q < 0 ? string.Empty : query.Substring(q + 1));

			if (path == "me" && method == HttpMethod.GET)
				return Ok(Me(g, args));
			if (AppId != null && path == AppId + "/scores" && method == HttpMethod.GET)
				return Ok(Scores(g));
			if (path == "me/scores" && (method == HttpMethod.POST || method == HttpMethod.DELETE))
				return SetScore(g, args, method);
			if (path == "me/apprequests" && method == HttpMethod.GET)
				return Ok(RequestsToMe(g, args));
			if (path.StartsWith("me/") && path.IndexOf(':') > 0 && path.IndexOf('/', 3) < 0 && method == HttpMethod.POST)
				return PostStory(g, path.Substring(3), args);
			if (path.Length > 0 && path.IndexOf('/') < 0 && method == HttpMethod.DELETE)
				return DeleteRequest(g, path);
			return Fail("Unsupported " + method + " request: " + path);
		}

		// "a=1&b&c=x" -> {a:1, b:null, c:x}
		static Dictionary<string, string> ParseArgs(string queryString)
		{
			Dictionary<string, string> args = new Dictionary<string, string>();
			foreach (string part in queryString.Split('&'))
			{
				if (part.Length == 0)
					continue;
				int eq = part.IndexOf('=');
				if (eq < 0)
					args[Uri.UnescapeDataString(part)] = null;
				else
					args[Uri.UnescapeDataString(part.Substring(0, eq))] = Uri.UnescapeDataString(part.Substring(eq + 1));
			}
			return args;
		}

		static string Arg(Dictionary<string, string> args, string key)
		{
			string value;
			args.TryGetValue(key, out value);
			return value;
		}

		static JsonObject UserJson(string id, GraphUser user)
		{
			JsonObject data = new JsonObject();
			data["url"] = user.PictureUrl;
			data["width"] = user.PictureWidth;
			data["height"] = user.PictureWidth;
			data["is_silhouette"] = user.IsSilhouette;
			JsonObject o = new JsonObject();
			o["id"] = id;
			o["name"] = user.Name;
			o["first_name"] = user.FirstName;
			o["last_name"] = user.LastName;
			o["gender"] = user.Gender;
			o["picture"] = new JsonObject { ["data"] = data };
			return o;
		}

		static JsonObject UserRef(SocialGraph g, string id)
		{
			GraphUser user = g.Find(id);
			return new JsonObject { ["id"] = id, ["name"] = user == null ? null : user.Name };
		}

		static List<string> FriendIds(SocialGraph g, GraphUser user)
		{
			if (user.Friends == null)
				return new List<string>();
			return user.Friends.Where(id => g.Find(id) != null).Distinct().ToList();
		}

		// The fields lists are ignored, except friends.limit(N).
		static JsonObject Me(SocialGraph g, Dictionary<string, string> args)
		{
			int limit = int.MaxValue;
			Match m = Regex.Match(Arg(args, "fields") ?? string.Empty, @"friends\.limit\((\d+)\)");
			if (m.Success)
				int.TryParse(m.Groups[1].Value, NumberStyles.None, CultureInfo.InvariantCulture, out limit);

			JsonArray friends = new JsonArray();
			foreach (string id in FriendIds(g, g.Find(g.MeId)).Take(limit))
				friends.Add(UserJson(id, g.Find(id)));
			JsonObject answer = UserJson(g.MeId, g.Find(g.MeId));
			answer["friends"] = new JsonObject { ["data"] = friends };
			return answer;
		}

		// Me and my friends that use the app and have a score, best first.
		static JsonObject Scores(SocialGraph g)
		{
			List<string> ids = new List<string>();
			ids.Add(g.MeId);
			ids.AddRange(FriendIds(g, g.Find(g.MeId)).Where(id => g.Find(id).IsAppUser));
			JsonArray data = new JsonArray();
			foreach (string id in ids.Where(id => g.Find(id).Score != null).OrderByDescending(id => g.Find(id).Score.Value))
				data.Add(new JsonObject { ["user"] = UserRef(g, id), ["score"] = g.Find(id).Score.Value });
			return new JsonObject { ["data"] = data };
		}

		static Result SetScore(SocialGraph g, Dictionary<string, string> args, HttpMethod method)
		{
			if (!g.Token.Permissions.Contains("publish_actions"))
				return Fail("(#200) Requires extended permission: publish_actions");
			GraphUser me = g.Find(g.MeId);
			if (method == HttpMethod.DELETE)
			{
				me.Score = null;
				return Success();
			}
			int score;
			if (!int.TryParse(Arg(args, "score"), NumberStyles.Integer, CultureInfo.InvariantCulture, out score))
				return Fail("(#100) score must be an integer");
			me.Score = score;
			return Success();
		}

		static JsonObject RequestsToMe(SocialGraph g, Dictionary<string, string> args)
		{
			int limit;
			if (!int.TryParse(Arg(args, "limit"), NumberStyles.None, CultureInfo.InvariantCulture, out limit))
				limit = int.MaxValue;
			JsonArray data = new JsonArray();
			foreach (GraphRequest r in g.Requests.Where(x => x.ToId == g.MeId).Take(limit))
			{
				JsonObject o = new JsonObject();
				o["id"] = r.Id;
				if (r.Data != null)
					o["data"] = r.Data;
				o["from"] = UserRef(g, r.FromId);
				o["to"] = UserRef(g, r.ToId);
				if (r.Message != null)
					o["message"] = r.Message;
				if (r.ObjectId != null)
				{
					string title;
					g.Objects.TryGetValue(r.ObjectId, out title);
					o["object"] = new JsonObject { ["id"] = r.ObjectId, ["title"] = title };
				}
				if (r.ActionType != null)
					o["action_type"] = r.ActionType;
				o["created_time"] = r.CreatedTime.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'+0000'", CultureInfo.InvariantCulture);
				data.Add(o);
			}
			return new JsonObject { ["data"] = data };
		}

		static Result DeleteRequest(SocialGraph g, string requestId)
		{
			GraphRequest r = g.Requests.Find(x => x.Id == requestId && x.ToId == g.MeId);
			if (r == null)
				return Fail("(#100) Unknown request id " + requestId);
			g.Requests.Remove(r);
			return Success();
		}

		// action is "namespace:action"; the first argument not starting with "fb:" names the object.
		static Result PostStory(SocialGraph g, string action, Dictionary<string, string> args)
		{
			if (!g.Token.Permissions.Contains("publish_actions"))
				return Fail("(#200) Requires extended permission: publish_actions");
			KeyValuePair<string, string> obj = args.FirstOrDefault(a => !a.Key.StartsWith("fb:") && !string.IsNullOrEmpty(a.Value));
			if (obj.Key == null)
				return Fail("(#100) The action " + action + " needs an object");
			g.Stories.Add(action + " " + obj.Key + "=" + obj.Value);
			return Ok(new JsonObject { ["id"] = g.MeId + "_" + g.NewId() });
		}

		static Result SendRequests(SocialGraph g, string message, OGActionType? actionType, string objectId, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title)
		{
			if (g.Token == null)
				return Fail("An active access token must be used to send requests.");
			if (g.PlayerCancelsDialog)
				return Cancelled();

			List<string> recipients;
			if (to != null)
				recipients = to.Where(id => !string.IsNullOrEmpty(id)).Distinct().ToList();
			else
			{
				List<object> filterList = filters == null ? new List<object>() : filters.ToList();
				bool appUsers = filterList.Contains("app_users");
				bool appNonUsers = filterList.Contains("app_non_users");
				HashSet<string> excluded = new HashSet<string>(excludeIds ?? Enumerable.Empty<string>());
				GraphUser me = g.Find(g.MeId);
				recipients = (me == null ? new List<string>() : FriendIds(g, me))
					.Where(id => !excluded.Contains(id))
					.Where(id => !appUsers || g.Find(id).IsAppUser)
					.Where(id => !appNonUsers || !g.Find(id).IsAppUser)
					.Take(maxRecipients ?? int.MaxValue)
					.ToList();
			}
			if (recipients.Count == 0)
				return Cancelled();	// nobody to pick: the player can only close the dialog

			string requestId = g.NewId();
			JsonArray sentTo = new JsonArray();
			foreach (string id in recipients)
			{
				GraphRequest r = new GraphRequest();
				r.Id = requestId + "_" + id;
				r.FromId = g.MeId;
				r.ToId = id;
				r.ActionType = actionType == null ? null : (actionType == OGActionType.SEND ? "send" : "askfor");
				r.Data = data;
				r.ObjectId = objectId;
				r.Message = message;
				r.Title = title;
				r.CreatedTime = DateTime.UtcNow;
				g.Requests.Add(r);
				sentTo.Add(id);
			}
			return Ok(new JsonObject { ["request"] = requestId, ["to"] = sentTo });
		}

		static Result Share(SocialGraph g, string toId, Uri link)
		{
			if (g.PlayerCancelsDialog)
				return Cancelled();
			g.Shares.Add((toId ?? string.Empty) + "|" + (link == null ? string.Empty : link.OriginalString));
			return Ok(new JsonObject { ["posted"] = true });
		}
	}
}
