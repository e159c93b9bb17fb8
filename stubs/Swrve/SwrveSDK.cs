// Stand-in for the Swrve Unity SDK's SwrveSDK: a user id kept in persistentDataPath, events and user properties recorded in memory, user resources read from the SWRVE_RESOURCES setting (a JSON file),
// in-app messages and the push the app starts from read from the SWRVE_CAMPAIGNS setting (a JSON file):
// {"messages": [{"event": "main_menu", "buttons": [{"text": "Claim", "action": "campaignid=7"}, {"text": "Close"}]}], "push": {"opened": true, "payload": {"campaignid": "7"}}}.
// A message shows when its event is sent (SwrveComponent draws its buttons); the push reaches the first push listener set.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SwrveUnity;
using SwrveUnity.Messaging;
using SwrveUnity.ResourceManager;

public class SwrveSDK
{
	private const string UserIdFile = "swrve_user_id";

	private string mUserId;
	private SwrveResourceManager mResourceManager;

	// What the game sent (no network here): one line per event, e.g. "event MAIN_MENU_ENTERED {}".
	public readonly List<string> SentEvents = new List<string>();
	public readonly Dictionary<string, string> UserProperties = new Dictionary<string, string>();

	private ISwrvePushNotificationListener mPushNotificationListener;
	private Dictionary<string, object> mCampaigns;
	public ISwrveMessageListener GlobalMessageListener;
	public ISwrveCustomButtonListener GlobalCustomButtonListener;

	// The in-app message on screen: its buttons, each {"text", "action"}.
	public List<object> ShownMessageButtons { get; private set; }

	public ISwrvePushNotificationListener PushNotificationListener
	{
		get { return mPushNotificationListener; }
		set
		{
			mPushNotificationListener = value;
			Dictionary<string, object> push = Campaigns.ContainsKey("push") ? Campaigns["push"] as Dictionary<string, object> : null;
			if (value == null || push == null) return;
			Campaigns.Remove("push");
			Dictionary<string, object> payload = push["payload"] as Dictionary<string, object>;
			object opened;
			push.TryGetValue("opened", out opened);
			if (true.Equals(opened)) UnityStubs.ServiceCallbacks.NextFrame(() => value.OnOpenedFromPushNotification(payload));
			else UnityStubs.ServiceCallbacks.NextFrame(() => value.OnNotificationReceived(payload));
		}
	}

	private Dictionary<string, object> Campaigns
	{
		get
		{
			if (mCampaigns == null)
			{
				string file = Environment.GetEnvironmentVariable("SWRVE_CAMPAIGNS");
				mCampaigns = !string.IsNullOrEmpty(file) && File.Exists(file) ? MiniJSON.Json.Deserialize(File.ReadAllText(file)) as Dictionary<string, object> : null;
				mCampaigns = mCampaigns ?? new Dictionary<string, object>();
			}
			return mCampaigns;
		}
	}

	public string UserId
	{
		get
		{
			if (mUserId == null)
			{
				string path = Path.Combine(Application.persistentDataPath, UserIdFile);
				mUserId = File.Exists(path) ? File.ReadAllText(path).Trim() : null;
				if (string.IsNullOrEmpty(mUserId))
				{
					mUserId = Guid.NewGuid().ToString();
					File.WriteAllText(path, mUserId);
				}
			}
			return mUserId;
		}
	}

	public SwrveResourceManager ResourceManager
	{
		get { return mResourceManager ?? (mResourceManager = new SwrveResourceManager(Environment.GetEnvironmentVariable("SWRVE_RESOURCES"))); }
	}

	public bool NamedEvent(string name, Dictionary<string, string> payload = null)
	{
		Record("event " + name, payload);
		List<object> messages = Campaigns.ContainsKey("messages") ? Campaigns["messages"] as List<object> : null;
		Dictionary<string, object> message = messages == null ? null : messages.Find(m => name.Equals(((Dictionary<string, object>)m)["event"])) as Dictionary<string, object>;
		if (message != null && ShownMessageButtons == null)
		{
			ShownMessageButtons = (List<object>)message["buttons"];
			if (GlobalMessageListener != null) GlobalMessageListener.OnShow(new SwrveMessageFormat());
		}
		return true;
	}

	// A button of the message pressed: a custom one hands its action to the custom button listener, then the message closes.
	public void PressButton(Dictionary<string, object> button)
	{
		ShownMessageButtons = null;
		if (button.ContainsKey("action") && GlobalCustomButtonListener != null) GlobalCustomButtonListener.OnAction(button["action"].ToString());
		if (GlobalMessageListener != null) GlobalMessageListener.OnDismiss(new SwrveMessageFormat());
	}

	public bool UserUpdate(Dictionary<string, string> attributes)
	{
		foreach (KeyValuePair<string, string> pair in attributes) UserProperties[pair.Key] = pair.Value;
		return Record("user", attributes);
	}

	public bool Purchase(string item, string currency, int cost, int quantity)
	{
		return Record("purchase " + item, new Dictionary<string, string> { { "currency", currency }, { "cost", cost.ToString() }, { "quantity", quantity.ToString() } });
	}

	public bool Iap(int quantity, string productId, double productPrice, string currency)
	{
		return Record("iap " + productId, new Dictionary<string, string> { { "quantity", quantity.ToString() }, { "price", productPrice.ToString(System.Globalization.CultureInfo.InvariantCulture) }, { "currency", currency } });
	}

	private bool Record(string what, Dictionary<string, string> payload)
	{
		List<string> pairs = new List<string>();
		if (payload != null) foreach (KeyValuePair<string, string> pair in payload) pairs.Add(pair.Key + "=" + pair.Value);
		string line = what + " {" + string.Join(", ", pairs) + "}";
		SentEvents.Add(line);
		Debug.Log("[Swrve] " + line);
		return true;
	}
}
