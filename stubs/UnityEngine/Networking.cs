// Stand-in for the Unity engine (UnityEngine.dll): WWW and UnityEngine.Networking.UnityWebRequest doing real HTTP through
// HttpWebRequest. A request runs to its end when it is made (WWW) or sent (UnityWebRequest), so isDone is true at once and
// runs repeat exactly. WWW.LoadFromCacheOrDownload downloads nothing: its bundle is the folder under the assets root that
// the URL's path ends with (AssetBundle, Assets.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
	public struct Hash128
	{
		private readonly uint m_u32_0, m_u32_1, m_u32_2, m_u32_3;

		public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3) { m_u32_0 = u32_0; m_u32_1 = u32_1; m_u32_2 = u32_2; m_u32_3 = u32_3; }

		public override string ToString() { return string.Format("{0:x8}{1:x8}{2:x8}{3:x8}", m_u32_0, m_u32_1, m_u32_2, m_u32_3); }
	}

	// HTTP の往復 (WWW と UnityWebRequest で共通)
	internal sealed class HttpExchange
	{
		public byte[] bytes = new byte[0];
		public string error;
		public long responseCode;
		public Dictionary<string, string> responseHeaders;

		public static HttpExchange Run(string method, string url, byte[] body, IDictionary<string, string> headers)
		{
			HttpExchange x = new HttpExchange();
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
				request.Method = method;
				if (headers != null)
				{
					foreach (KeyValuePair<string, string> h in headers)
					{
						switch (h.Key.ToLowerInvariant())
						{
							case "content-type": request.ContentType = h.Value; break;
							case "content-length": break;
							case "user-agent": request.UserAgent = h.Value; break;
							case "accept": request.Accept = h.Value; break;
							default: request.Headers[h.Key] = h.Value; break;
						}
					}
				}
				if (body != null)
				{
					request.ContentLength = body.Length;
					using (Stream s = request.GetRequestStream())
					{
						s.Write(body, 0, body.Length);
					}
				}
				HttpWebResponse response;
				try
				{
					response = (HttpWebResponse)request.GetResponse();
				}
				catch (WebException e)
				{
					response = e.Response as HttpWebResponse;
					if (response == null)
					{
						throw;
					}
					x.error = (int)response.StatusCode + " " + response.StatusDescription;
				}
				using (response)
				{
					x.responseCode = (long)response.StatusCode;
					x.responseHeaders = new Dictionary<string, string>();
					x.responseHeaders["STATUS"] = "HTTP/" + response.ProtocolVersion + " " + (int)response.StatusCode + " " + response.StatusDescription;
					foreach (string key in response.Headers.AllKeys)
					{
						x.responseHeaders[key.ToUpperInvariant()] = response.Headers[key];
					}
					using (Stream s = response.GetResponseStream())
					using (MemoryStream m = new MemoryStream())
					{
						s.CopyTo(m);
						x.bytes = m.ToArray();
					}
				}
			}
			catch (Exception e)
			{
				x.error = e.Message;
			}
			return x;
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		private readonly HttpExchange m_exchange;
		private readonly string m_url;

		public WWW(string url) { m_url = url; m_exchange = HttpExchange.Run("GET", url, null, null); }

		public WWW(string url, byte[] postData) { m_url = url; m_exchange = HttpExchange.Run("POST", url, postData, null); }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_url = url;
			m_exchange = HttpExchange.Run(postData == null ? "GET" : "POST", url, postData, headers);
		}

		private WWW(string url, HttpExchange exchange) { m_url = url; m_exchange = exchange; }

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, new HttpExchange()); }

		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) { return new WWW(url, new HttpExchange()); }

		public string url { get { return m_url; } }
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public string error { get { return m_exchange.error; } }
		public byte[] bytes { get { return m_exchange.bytes; } }
		/// <summary>
		/// The body is always decoded as UTF-8 here, whatever charset the Content-Type header
		/// names, while Unity's WWW picks the encoding from that header when one is given.
		/// </summary>
		public string text { get { return Encoding.UTF8.GetString(m_exchange.bytes); } }
		public Dictionary<string, string> responseHeaders { get { return m_exchange.responseHeaders ?? new Dictionary<string, string>(); } }
		public AssetBundle assetBundle { get { return AssetBundle.Open(m_url); } }
		public override bool keepWaiting { get { return false; } }

		/// <summary>
		/// The body is empty, so disposing releases nothing here, unlike Unity, where Dispose frees
		/// the underlying request.
		/// </summary>
		public void Dispose()
		{
		}
	}
}

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		internal HttpExchange m_exchange;

		public byte[] data { get { return m_exchange == null ? null : m_exchange.bytes; } }
		public string text { get { return m_exchange == null ? null : Encoding.UTF8.GetString(m_exchange.bytes); } }
	}

	public class UnityWebRequest : IDisposable
	{
		private readonly Dictionary<string, string> m_headers = new Dictionary<string, string>();
		private HttpExchange m_exchange;
		private byte[] m_body;

		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; downloadHandler = new DownloadHandler(); }

		public string url { get; set; }
		public string method { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		public bool isDone { get { return m_exchange != null; } }
		public string error { get { return m_exchange == null ? null : m_exchange.error; } }
		public long responseCode { get { return m_exchange == null ? 0 : m_exchange.responseCode; } }

		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET"); }

		public static UnityWebRequest Post(string uri, string postData)
		{
			UnityWebRequest r = new UnityWebRequest(uri, "POST");
			r.m_body = Encoding.UTF8.GetBytes(postData);
			r.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");
			return r;
		}

		public void SetRequestHeader(string name, string value) { m_headers[name] = value; }

		/// <summary>
		/// The body is empty, so disposing releases nothing, unlike Unity, where Dispose frees the
		/// request's native resources.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
