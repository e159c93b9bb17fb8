using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace Thanos.Logging
{
	/// <summary>
	/// Sends log entries to an Elasticsearch server: entries are queued and posted in bulk to
	/// "EndPoint/_bulk", each in the day's index "IndexPrefix-yyyy.MM.dd", while the logger is started.
	/// </summary>
	public class RemoteLogger
	{
		public class InitOptions
		{
			public string EndPoint;
			public string IndexPrefix;
		}

		private const int SEND_INTERVAL_MS = 5000;

		private readonly InitOptions mOptions;
		private readonly List<Dictionary<string, object>> mPending = new List<Dictionary<string, object>>();
		private readonly HttpClient mClient = new HttpClient();
		private Timer mTimer;

		public RemoteLogger(InitOptions aOptions)
		{
			mOptions = aOptions;
		}

		public void Start()
		{
			if (mTimer == null)
			{
				mTimer = new Timer(delegate { Flush(); }, null, SEND_INTERVAL_MS, SEND_INTERVAL_MS);
			}
		}

		/// <summary>
		/// Stops sending; what is still queued is sent now.
		/// </summary>
		public void Stop()
		{
			if (mTimer != null)
			{
				mTimer.Dispose();
				mTimer = null;
			}
			Flush();
		}

		public void Log(Dictionary<string, object> aData)
		{
			lock (mPending)
			{
				mPending.Add(new Dictionary<string, object>(aData));
			}
		}

		private void Flush()
		{
			List<Dictionary<string, object>> entries;
			lock (mPending)
			{
				if (mPending.Count == 0) return;
				entries = new List<Dictionary<string, object>>(mPending);
				mPending.Clear();
			}

			string index = mOptions.IndexPrefix + "-" + DateTime.UtcNow.ToString("yyyy.MM.dd");
			StringBuilder body = new StringBuilder();
			foreach (Dictionary<string, object> entry in entries)
			{
				body.Append("{\"index\":{\"_index\":\"").Append(index).Append("\"}}\n");
				body.Append(JsonConvert.SerializeObject(entry)).Append('\n');
			}

			try
			{
				StringContent content = new StringContent(body.ToString(), Encoding.UTF8, "application/x-ndjson");
				mClient.PostAsync(mOptions.EndPoint.TrimEnd('/') + "/_bulk", content).Wait();
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogWarning("RemoteLogger :: entries not sent: " + e.Message);
			}
		}
	}
}
