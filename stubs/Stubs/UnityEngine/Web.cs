// Stand-in for the Unity engine: PlayerPrefs kept in a JSON file, and WWW/WWWForm doing real HTTP (and file://) requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace UnityEngine
{
	// Saved in <Application.persistentDataPath>/PlayerPrefs.json as { "key": "value", ... }. The file
	// is read on first use (and again after the data path changes) and written on every Set, Delete
	// and Save.
	public static class PlayerPrefs
	{
		private const string FileName = "PlayerPrefs.json";
		private static readonly object s_Lock = new object();
		private static Dictionary<string, string> s_Values;
		private static string s_LoadedFrom;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

		private static Dictionary<string, string> Values
		{
			get
			{
				string path = FilePath;
				if (s_Values == null || s_LoadedFrom != path)
				{
					s_Values = Read(path);
					s_LoadedFrom = path;
				}
				return s_Values;
			}
		}

		private static Dictionary<string, string> Read(string path)
		{
			Dictionary<string, string> values = new Dictionary<string, string>();
			if (!File.Exists(path)) return values;
			try
			{
				JsonObject root = JsonNode.Parse(File.ReadAllText(path)) as JsonObject;
				if (root == null) return values;
				foreach (var entry in root)
				{
					if (entry.Value != null) values[entry.Key] = (string)entry.Value;
				}
			}
			catch (Exception e)
			{
				Debug.LogError("PlayerPrefs: cannot read " + path + ": " + e.Message);
			}
			return values;
		}

		private static void Write()
		{
			JsonObject root = new JsonObject();
			foreach (var entry in Values)
			{
				root[entry.Key] = entry.Value;
			}
			string path = FilePath;
			string temp = path + ".tmp";
			File.WriteAllText(temp, root.ToJsonString(new System.Text.Json.JsonSerializerOptions { WriteIndented = true }));
			File.Move(temp, path, true);
		}

		public static void SetString(string key, string value)
		{
			lock (s_Lock)
			{
				// Each Set rewrites the file at once; Unity keeps changes in memory until Save is
				// called or the application quits.
				Values[key] = value ?? string.Empty;
				Write();
			}
		}

		public static string GetString(string key, string defaultValue = "")
		{
			lock (s_Lock)
			{
				return Values.TryGetValue(key, out string value) ? value : defaultValue;
			}
		}

		public static void DeleteKey(string key)
		{
			lock (s_Lock)
			{
				Values.Remove(key);
				Write();
			}
		}

		public static void Save()
		{
			lock (s_Lock)
			{
				Write();
			}
		}
	}

	// Form fields sent as application/x-www-form-urlencoded.
	public class WWWForm
	{
		private readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty)); }

		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}

		public byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (var entry in m_Fields)
				{
					if (sb.Length > 0) sb.Append('&');
					sb.Append(Uri.EscapeDataString(entry.Key)).Append('=').Append(Uri.EscapeDataString(entry.Value));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}

	// The request starts at construction and runs in the background: GET without data, POST with
	// it, file:// read from disk. The HTTP client goes through the proxy in HTTP_PROXY (or
	// http_proxy) when set. A coroutine yielding a WWW resumes on the next frame, which waits for
	// the response if it has not arrived yet.
	public class WWW : CustomYieldInstruction, IDisposable
	{
		private static readonly object s_ClientLock = new object();
		private static readonly Dictionary<string, HttpClient> s_Clients = new Dictionary<string, HttpClient>();

		private readonly Task m_Task;
		private volatile bool m_Done;
		private byte[] m_Bytes;
		private string m_Error;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			Dictionary<string, string> headerCopy = headers == null ? null : new Dictionary<string, string>(headers);
			m_Task = Task.Run(() => Run(url, postData, headerCopy));
		}

		public override bool keepWaiting { get { return !m_Done; } }

		// null on success; "HTTP <code>" for an error status, else the exception's message.
		public string error { get { return m_Done ? m_Error : null; } }
		public byte[] bytes { get { return m_Done && m_Bytes != null ? m_Bytes : new byte[0]; } }
		public string text { get { return m_Done && m_Bytes != null ? new UTF8Encoding(false).GetString(m_Bytes) : string.Empty; } }

		// Lets go of the downloaded bytes.
		public void Dispose()
		{
			// The running request is not cancelled and can still fill the bytes in later; Unity's
			// Dispose aborts the request.
			m_Bytes = null;
		}

		internal void WaitUntilDone()
		{
			try
			{
				m_Task.Wait(TimeSpan.FromSeconds(120));
			}
			catch (AggregateException)
			{
			}
		}

		private static HttpClient Client()
		{
			string proxy = Environment.GetEnvironmentVariable("HTTP_PROXY");
			if (string.IsNullOrEmpty(proxy)) proxy = Environment.GetEnvironmentVariable("http_proxy");
			string key = proxy ?? string.Empty;
			lock (s_ClientLock)
			{
				if (!s_Clients.TryGetValue(key, out HttpClient client))
				{
					HttpClientHandler handler = new HttpClientHandler();
					if (key.Length > 0)
					{
						handler.Proxy = new WebProxy(key);
						handler.UseProxy = true;
					}
					else
					{
						handler.UseProxy = false;
					}
					client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(60) };
					s_Clients[key] = client;
				}
				return client;
			}
		}

		private async Task Run(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					m_Bytes = await File.ReadAllBytesAsync(new Uri(url).LocalPath);
					return;
				}
				using (HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url))
				{
					if (postData != null) request.Content = new ByteArrayContent(postData);
					if (headers != null)
					{
						foreach (var header in headers)
						{
							if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
							{
								if (request.Content != null) request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(header.Value);
							}
							else if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
							{
								request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
							}
						}
					}
					using (HttpResponseMessage response = await Client().SendAsync(request))
					{
						m_Bytes = await response.Content.ReadAsByteArrayAsync();
						if (!response.IsSuccessStatusCode) m_Error = "HTTP " + (int)response.StatusCode;
					}
				}
			}
			catch (Exception e)
			{
				m_Error = e.Message;
			}
			finally
			{
				m_Done = true;
			}
		}
	}
}
