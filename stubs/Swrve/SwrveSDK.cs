// Stand-in for the Swrve Unity SDK's SwrveSDK: a user id kept in persistentDataPath, events and user properties recorded in memory, user resources read from the SWRVE_RESOURCES setting (a JSON file).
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

	public ISwrvePushNotificationListener PushNotificationListener;
	public ISwrveMessageListener GlobalMessageListener;
	public ISwrveCustomButtonListener GlobalCustomButtonListener;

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
		return Record("event " + name, payload);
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
