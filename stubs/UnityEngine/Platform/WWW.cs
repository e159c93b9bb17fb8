// Stand-in for UnityEngine.WWW: real HTTP through HttpClient (and file:// reads) on a background task; a coroutine
// waits on it until isDone, which an answer sets at the end of a frame (the frame after the request on this machine); images decode through Texture2D.LoadImage. LoadFromCacheOrDownload keeps downloaded bundles in Application.temporaryCachePath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		private static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true, UseCookies = false });
		private static readonly List<WWW> s_InFlight = new List<WWW>();
		// The real time a frame waits for an answer before the request counts as hanging (an unreachable host).
		private const int AnswerWaitMilliseconds = 30000;
		private const string UrlForbidden = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";

		private readonly string m_Url;
		private readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		private readonly string m_CacheFile;
		private volatile bool m_IsDone;
		private Task m_Task;
		private readonly System.Diagnostics.Stopwatch m_Sent = System.Diagnostics.Stopwatch.StartNew();
		private long m_Received;
		private long m_Expected = -1;
		private byte[] m_Bytes;
		private string m_Error;
		private Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();
		private AssetBundle m_AssetBundle;
		private bool m_AssetBundleRead;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, headers, null) { }

		private WWW(string url, byte[] postData, Dictionary<string, string> headers, string cacheFile)
		{
			m_Url = url;
			m_CacheFile = cacheFile;
			Dictionary<string, string> headersCopy = headers == null ? null : new Dictionary<string, string>(headers);
			// A local file is read at once (as fast as a frame): the simulated clock does not run ahead of a disk read.
			if (cacheFile != null && File.Exists(cacheFile)) ReadFile(cacheFile);
			else if (IsFileUrl(url)) ReadFile(FilePath(url));
			else
			{
				m_Task = Task.Run(() => Send(postData, headersCopy));
				s_InFlight.Add(this);
			}
		}

		static WWW() { UnityStubs.EngineLoop.FrameEnded += DeliverAnswers; }

		// At the end of a frame the answers come in: the frame waits (in real time, the simulated clock stopped) for
		// each request in flight, so the game sees an answer in the frame after its request whatever the machine's
		// speed, as a fast network would give it. A request left unanswered for AnswerWaitMilliseconds is no longer
		// waited for: it comes in at the end of the frame where it has its answer, past the game's own timeouts.
		private static void DeliverAnswers()
		{
			foreach (WWW w in s_InFlight.ToArray())
			{
				if (!w.m_Task.IsCompleted) w.m_Task.Wait(Math.Max(0, AnswerWaitMilliseconds - (int)w.m_Sent.ElapsedMilliseconds));
				if (!w.m_Task.IsCompleted) continue;
				w.m_IsDone = true;
				s_InFlight.Remove(w);
			}
		}

		// A bundle kept after its first download (per URL and version); a file:// bundle is read where it is.
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			if (IsFileUrl(url)) return new WWW(url);
			string key;
			using (MD5 md5 = MD5.Create()) key = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(url.Split('?')[0]))).Replace("-", "").ToLowerInvariant();
			string folder = Path.Combine(Application.temporaryCachePath, "UnityCache");
			Directory.CreateDirectory(folder);
			return new WWW(url, null, null, Path.Combine(folder, key + "_" + version));
		}

		// Unity's URL escaping: a space is '+', other reserved or non-ASCII bytes %xx.
		public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
		public static string EscapeURL(string s, Encoding e)
		{
			if (s == null) return null;
			if (s == "") return "";
			StringBuilder sb = new StringBuilder();
			foreach (byte b in e.GetBytes(s))
			{
				if (b == ' ') sb.Append('+');
				else if (b < 32 || b > 126 || UrlForbidden.IndexOf((char)b) >= 0) sb.Append('%').Append(b.ToString("x2"));
				else sb.Append((char)b);
			}
			return sb.ToString();
		}

		public string url { get { return m_Url; } }
		public bool isDone { get { return m_IsDone; } }
		public override bool keepWaiting { get { return !m_IsDone; } }
		public float progress
		{
			get
			{
				if (m_IsDone) return 1f;
				long expected = Interlocked.Read(ref m_Expected);
				return expected > 0 ? Math.Min(0.99f, (float)Interlocked.Read(ref m_Received) / expected) : 0f;
			}
		}
		public int bytesDownloaded { get { return (int)Interlocked.Read(ref m_Received); } }

		// Null while running and on success; "404 Not Found", "Cannot connect to destination host"... on failure.
		public string error { get { return m_IsDone ? m_Error : null; } }
		public byte[] bytes { get { return m_IsDone && m_Bytes != null ? m_Bytes : new byte[0]; } }
		public string text
		{
			get
			{
				byte[] data = bytes;
				int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, skip, data.Length - skip);
			}
		}
		// Header names in capitals, as Unity gives them, and STATUS with the status line.
		public Dictionary<string, string> responseHeaders { get { return m_IsDone ? m_ResponseHeaders : new Dictionary<string, string>(); } }

		// A new texture of the downloaded image (Unity's 8x8 broken-image texture when it is not one).
		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(bytes);
				return t;
			}
		}
		public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }

		public AssetBundle assetBundle
		{
			get
			{
				if (!m_IsDone || m_Error != null) return null;
				if (!m_AssetBundleRead)
				{
					m_AssetBundleRead = true;
					m_AssetBundle = AssetBundle.FromBytes(m_Bytes ?? new byte[0], m_Url);
				}
				return m_AssetBundle;
			}
		}

		public void Dispose()
		{
			if (!m_IsDone) m_Cancel.Cancel();
			m_Bytes = null;
		}

		private static bool IsFileUrl(string url) { return url.StartsWith("file:", StringComparison.OrdinalIgnoreCase); }

		// file:///C:/x, file:////tmp/x and file:///tmp/x name a file path.
		private static string FilePath(string url)
		{
			string path = Uri.UnescapeDataString(url.Substring("file:".Length));
			if (Path.DirectorySeparatorChar == '/') return "/" + path.TrimStart('/');
			path = path.TrimStart('/');
			return path.Length > 1 && path[1] == ':' ? path : "/" + path;
		}

		private void ReadFile(string path)
		{
			try
			{
				byte[] data = File.ReadAllBytes(path);
				Interlocked.Exchange(ref m_Received, data.Length);
				m_Bytes = data;
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
			{
				m_Error = "Couldn't open file " + path;
			}
			m_IsDone = true;
		}

		private async Task Send(byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				using (HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, m_Url))
				{
					if (postData != null)
					{
						request.Content = new ByteArrayContent(postData);
						request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
					}
					if (headers != null)
						foreach (KeyValuePair<string, string> h in headers)
						{
							if (request.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
							{
								request.Content.Headers.Remove(h.Key);
								request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
							}
							else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					using (HttpResponseMessage response = await s_Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, m_Cancel.Token).ConfigureAwait(false))
					{
						Dictionary<string, string> responseHeaders = new Dictionary<string, string>();
						foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers.Concat(response.Content.Headers))
							responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						responseHeaders["STATUS"] = "HTTP/" + response.Version.ToString(2) + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
						Interlocked.Exchange(ref m_Expected, response.Content.Headers.ContentLength ?? -1);
						MemoryStream body = new MemoryStream();
						using (Stream stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
						{
							byte[] buffer = new byte[16384];
							int n;
							while ((n = await stream.ReadAsync(buffer, 0, buffer.Length, m_Cancel.Token).ConfigureAwait(false)) > 0)
							{
								body.Write(buffer, 0, n);
								Interlocked.Add(ref m_Received, n);
							}
						}
						m_ResponseHeaders = responseHeaders;
						m_Bytes = body.ToArray();
						if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
						else if (m_CacheFile != null) WriteCache(m_Bytes);
					}
				}
			}
			catch (OperationCanceledException) when (m_Cancel.IsCancellationRequested)
			{
				m_Error = "Aborted";
			}
			catch (Exception e)
			{
				m_Error = Describe(e);
			}
		}

		private void WriteCache(byte[] data)
		{
			try
			{
				File.WriteAllBytes(m_CacheFile + ".tmp", data);
				File.Move(m_CacheFile + ".tmp", m_CacheFile, true);
			}
			catch (IOException) { }
		}

		private static string Describe(Exception e)
		{
			for (Exception x = e; x != null; x = x.InnerException)
			{
				SocketException s = x as SocketException;
				if (s == null) continue;
				if (s.SocketErrorCode == SocketError.HostNotFound || s.SocketErrorCode == SocketError.NoData || s.SocketErrorCode == SocketError.TryAgain) return "Cannot resolve destination host";
				return "Cannot connect to destination host";
			}
			if (e is TaskCanceledException) return "Request timed out";
			if (e is UriFormatException || e is InvalidOperationException || e is NotSupportedException) return "<url> malformed";
			return e.GetBaseException().Message;
		}
	}
}
