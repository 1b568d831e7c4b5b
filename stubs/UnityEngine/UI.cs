// Stand-in for the Unity engine (UnityEngine.UI, UnityEngine.EventSystems, WWW): UI components as state holders,
// and WWW doing real HTTP (and file://) requests, each finished when it is created.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	/// <summary>A button whose click calls the method named onClickMethod on onClickTarget, as a persistent listener would.</summary>
	public class Button : Behaviour
	{
		public MonoBehaviour onClickTarget;
		public string onClickMethod;

		public void Click()
		{
			if (enabled && gameObject.activeInHierarchy && onClickTarget != null)
			{
				onClickTarget.GetType().GetMethod(onClickMethod, BindingFlags.Instance | BindingFlags.Public).Invoke(onClickTarget, null);
			}
		}
	}

	public class CanvasScaler : Behaviour
	{
		public Vector2 referenceResolution = new Vector2(800, 600);
		public float matchWidthOrHeight;
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour { }
}

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<string> m_fields = new List<string>();
		public Dictionary<string, string> headers = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
		public void AddField(string fieldName, string value) { m_fields.Add(WebUtility.UrlEncode(fieldName) + "=" + WebUtility.UrlEncode(value)); }
		public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", m_fields)); } }
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		public string url { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public bool isDone { get { return true; } }
		public int bytesDownloaded { get { return bytes == null ? 0 : bytes.Length; } }
		public string text { get { return bytes == null ? null : Encoding.UTF8.GetString(bytes); } }

		public WWW(string url) : this(url, null, null) { }

		/// <summary>
		/// Unity's WWW starts the request and returns at once, with isDone false until it ends;
		/// this stub blocks in the constructor until the file is read or the response arrives, so
		/// isDone is fixed at true.
		/// </summary>
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			try
			{
				Uri uri = new Uri(url);
				if (uri.IsFile)
				{
					bytes = File.ReadAllBytes(uri.LocalPath);
					return;
				}
				HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
					foreach (KeyValuePair<string, string> h in headers ?? new Dictionary<string, string>())
					{
						request.Content.Headers.Remove(h.Key);
						request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				}
				using (HttpResponseMessage response = s_client.Send(request))
				{
					bytes = response.Content.ReadAsByteArrayAsync().Result;
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = e.GetBaseException().Message;
			}
		}

		/// <summary>
		/// Unity's Dispose aborts a running transfer; this stub does nothing.
		/// </summary>
		public void Dispose() { }
	}
}
