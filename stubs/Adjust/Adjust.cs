// Stand-in for the Adjust SDK (com.adjust.sdk: Adjust, AdjustEvent, AdjustConfig): no network; tracked events are recorded in memory and logged.
using System.Collections.Generic;
using System.Globalization;

namespace com.adjust.sdk
{
	/// <summary>
	/// Empty in this stub, unlike the SDK's AdjustConfig, which is built with an app token and an
	/// environment.
	/// </summary>
	public class AdjustConfig
	{
	}

	public class AdjustEvent
	{
		public AdjustEvent(string eventToken)
		{
			this.eventToken = eventToken;
		}

		public string eventToken { get; private set; }
		public double? revenue { get; private set; }
		public string currency { get; private set; }
		public readonly List<KeyValuePair<string, string>> callbackList = new List<KeyValuePair<string, string>>();

		public void setRevenue(double amount, string currency)
		{
			revenue = amount;
			this.currency = currency;
		}

		public void addCallbackParameter(string key, string value)
		{
			callbackList.Add(new KeyValuePair<string, string>(key, value));
		}
	}

	public static class Adjust
	{
		// What was tracked, in order.
		public static readonly List<AdjustEvent> TrackedEvents = new List<AdjustEvent>();

		public static void trackEvent(AdjustEvent adjustEvent)
		{
			if (adjustEvent == null) return;
			TrackedEvents.Add(adjustEvent);
			string line = "[Adjust] " + adjustEvent.eventToken;
			if (adjustEvent.revenue.HasValue) line += " " + adjustEvent.revenue.Value.ToString(CultureInfo.InvariantCulture) + " " + adjustEvent.currency;
			foreach (KeyValuePair<string, string> p in adjustEvent.callbackList) line += " " + p.Key + "=" + p.Value;
			UnityEngine.Debug.Log(line);
		}
	}
}
