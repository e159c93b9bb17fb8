using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using Thanos.Core;
using UnityEngine;

namespace Thanos.Logging
{
	/// <summary>
	/// Sends log entries to an Elasticsearch server: entries logged are queued and, while started,
	/// posted in bulk to the index "IndexPrefix-yyyy.MM.dd" of the end point.
	/// </summary>
	public class RemoteLogger {

		public class InitOptions {
			public string EndPoint;
			public string IndexPrefix;
		}

		private const float SEND_INTERVAL = 5f;

		private readonly InitOptions options;
		private readonly List<Dictionary<string, object>> pending = new List<Dictionary<string, object>>();
		private bool running;

		public RemoteLogger(InitOptions options) {
			this.options = options;
		}

		public void Start() {
			if (running) {
				return;
			}
			running = true;
			Coroutiner.StartCoroutine(SendLoop());
		}

		public void Stop() {
			running = false;
			Send();
		}

		public void Log(Dictionary<string, object> data) {
			pending.Add(data);
		}

		private IEnumerator SendLoop() {
			while (running) {
				yield return new WaitForSeconds(SEND_INTERVAL);
				if (running) {
					yield return Send();
				}
			}
		}

		// Posts the queued entries with the bulk API; returns the request, or null when there is nothing to send.
		private WWW Send() {
			if (pending.Count == 0) {
				return null;
			}
			string index = string.Format("{0}-{1:yyyy.MM.dd}", options.IndexPrefix, DateTime.UtcNow);
			StringBuilder body = new StringBuilder();
			foreach (Dictionary<string, object> entry in pending) {
				body.Append("{\"index\":{\"_index\":\"").Append(index).Append("\",\"_type\":\"log\"}}\n");
				body.Append(JsonConvert.SerializeObject(entry)).Append('\n');
			}
			pending.Clear();

			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers["Content-Type"] = "application/x-ndjson";
			return new WWW(options.EndPoint.TrimEnd('/') + "/_bulk", Encoding.UTF8.GetBytes(body.ToString()), headers);
		}
	}
}
