// Stand-in for the game's REST server: answers the routes of EResourceURL on 127.0.0.1, JSON bodies shaped by the
// game's request and response classes, state kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public class Account
	{
		public long Id;
		public string Email;
		public string Password;
		public string FacebookId;
		public string Name;
		public string Locale = "en";
	}

	public partial class GameServerHost : IDisposable
	{
		public const string Host = "127.0.0.1";

		private readonly HttpListener m_Listener = new HttpListener();
		private readonly Thread m_Thread;
		private readonly object m_Lock = new object();
		private readonly Dictionary<string, Func<Call, JObject>> m_Routes = new Dictionary<string, Func<Call, JObject>>();
		protected readonly List<Account> m_Accounts = new List<Account>();
		protected readonly Dictionary<string, Account> m_Sessions = new Dictionary<string, Account>();

		public int Port { get; private set; }
		public string Url { get { return "http://" + Host + ":" + Port; } }
		// What the server holds about the client's versions (settings SERVER_MINIMUM_VERSION, SERVER_CURRENT_VERSION).
		public string MinimumVersion = Environment.GetEnvironmentVariable("SERVER_MINIMUM_VERSION") ?? "0.0.1";
		public string CurrentVersion = Environment.GetEnvironmentVariable("SERVER_CURRENT_VERSION") ?? "1.0.0";

		public class Call
		{
			public string Method;
			public string Path;
			public Dictionary<string, string> Query;
			public JObject Body;
			public Account User;
			public string Token;
		}

		// Thrown by a route to answer with an HTTP error (401, 404, ...).
		public class HttpError : Exception
		{
			public readonly int Status;
			public HttpError(int status, string message) : base(message) { Status = status; }
		}

		public GameServerHost() : this(0) { }

		public GameServerHost(int port)
		{
			Port = port > 0 ? port : FreePort();
			m_Listener.Prefixes.Add(Url + "/");
			RegisterRoutes();
			AddBots("Ruby Stone", "Max Rivers", "Lena Fox");
			AddCampaigns(Environment.GetEnvironmentVariable("SERVER_CAMPAIGNS"));
			m_Listener.Start();
			m_Thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
			m_Thread.Start();
		}

		private static int FreePort()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		protected void Route(string method, string path, Func<Call, JObject> handler) { m_Routes[method + " " + path] = handler; }

		private void Serve()
		{
			while (m_Listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = m_Listener.GetContext(); }
				catch (Exception) { return; }
				try { Answer(ctx); }
				catch (Exception e) { Console.Error.WriteLine("GameServer: " + e.Message); }
			}
		}

		private void Answer(HttpListenerContext ctx)
		{
			HttpListenerRequest req = ctx.Request;
			if (AnswerBundleFile(ctx, req.Url.AbsolutePath)) return;
			string body = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
			string path = req.Url.AbsolutePath;
			Call call = new Call
			{
				Method = req.HttpMethod,
				Path = path,
				Query = req.QueryString.AllKeys.Where(k => k != null).ToDictionary(k => k, k => req.QueryString[k]),
				Body = string.IsNullOrWhiteSpace(body) ? new JObject() : JObject.Parse(body),
				Token = req.Headers["Authorization"],
			};
			int status = 200;
			string text;
			lock (m_Lock)
			{
				Account user;
				if (call.Token != null && m_Sessions.TryGetValue(call.Token, out user)) call.User = user;
				// A Facebook access token sent (sign-in, merge) stands for its Facebook user: the routes get that user's id.
				if (call.Body["token"] != null) call.Body["token"] = FacebookIdOf((string)call.Body["token"]);
				Func<Call, JObject> handler = FindRoute(call);
				try
				{
					if (handler == null) throw new HttpError(404, "No resource " + call.Method + " " + path);
					JObject result = handler(call) ?? new JObject();
					if (result["statusCode"] == null) result["statusCode"] = "Success";
					text = result.ToString(Newtonsoft.Json.Formatting.None);
				}
				catch (HttpError e) { status = e.Status; text = new JObject { ["error"] = e.Message }.ToString(Newtonsoft.Json.Formatting.None); }
			}
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = "application/json";
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}

		// Exact routes first, then the ones with a {0} part.
		private Func<Call, JObject> FindRoute(Call call)
		{
			Func<Call, JObject> handler;
			string key = (call.Method == "POST" ? "POST " : "GET ") + call.Path;
			if (m_Routes.TryGetValue(key, out handler)) return handler;
			foreach (KeyValuePair<string, Func<Call, JObject>> r in m_Routes)
			{
				int open = r.Key.IndexOf("{0}", StringComparison.Ordinal);
				if (open < 0) continue;
				string prefix = r.Key.Substring(0, open), suffix = r.Key.Substring(open + 3);
				if (key.StartsWith(prefix, StringComparison.Ordinal) && key.EndsWith(suffix, StringComparison.Ordinal) && key.Length > prefix.Length + suffix.Length)
				{
					call.Query["{0}"] = key.Substring(prefix.Length, key.Length - prefix.Length - suffix.Length);
					return r.Value;
				}
			}
			return null;
		}

		protected static Account Authorized(Call call)
		{
			if (call.User == null) throw new HttpError(401, "Unauthorized");
			return call.User;
		}

		protected string OpenSession(Account account)
		{
			string token = Guid.NewGuid().ToString("N");
			m_Sessions[token] = account;
			return token;
		}

		public void Dispose()
		{
			try { m_Listener.Stop(); m_Listener.Close(); } catch (Exception) { }
		}
	}
}
