// Stand-in for the Swrve Unity SDK's config, listener interfaces, message format and resource manager (namespaces SwrveUnity, SwrveUnity.Messaging, SwrveUnity.ResourceManager).
using System.Collections.Generic;
using System.IO;

namespace SwrveUnity
{
	public class SwrveConfig
	{
		public HashSet<string> PushNotificationEvents = new HashSet<string>();
		public bool PushNotificationEnabled;
	}

	public interface ISwrvePushNotificationListener
	{
		void OnNotificationReceived(Dictionary<string, object> notificationJson);
		void OnOpenedFromPushNotification(Dictionary<string, object> notificationJson);
	}
}

namespace SwrveUnity.Messaging
{
	/// <summary>
	/// Empty here; the SDK's format carries the message's buttons, images and size.
	/// </summary>
	public class SwrveMessageFormat
	{
	}

	public interface ISwrveMessageListener
	{
		void OnShow(SwrveMessageFormat format);
		void OnShowing(SwrveMessageFormat format);
		void OnDismiss(SwrveMessageFormat format);
	}

	public interface ISwrveCustomButtonListener
	{
		void OnAction(string customAction);
	}
}

namespace SwrveUnity.ResourceManager
{
	public class SwrveResource
	{
		public readonly Dictionary<string, string> Attributes;

		public SwrveResource(Dictionary<string, string> attributes)
		{
			Attributes = attributes;
		}
	}

	// The user resources: a JSON list of {"uid": ..., attribute: value, ...}, as Swrve sends them.
	public class SwrveResourceManager
	{
		private readonly Dictionary<string, SwrveResource> mResources = new Dictionary<string, SwrveResource>();

		/// <summary>
		/// Resources come from a local file named here; the Swrve SDK fills them from resource data
		/// it downloads.
		/// </summary>
		public SwrveResourceManager(string resourcesFile)
		{
			if (string.IsNullOrEmpty(resourcesFile) || !File.Exists(resourcesFile)) return;
			List<object> list = MiniJSON.Json.Deserialize(File.ReadAllText(resourcesFile)) as List<object>;
			if (list == null) return;
			foreach (object entry in list)
			{
				Dictionary<string, object> dict = entry as Dictionary<string, object>;
				if (dict == null || !dict.ContainsKey("uid")) continue;
				Dictionary<string, string> attributes = new Dictionary<string, string>();
				foreach (KeyValuePair<string, object> pair in dict)
					if (pair.Key != "uid") attributes[pair.Key] = pair.Value == null ? null : pair.Value.ToString();
				mResources[dict["uid"].ToString()] = new SwrveResource(attributes);
			}
		}

		public SwrveResource GetResource(string resourceId)
		{
			SwrveResource resource;
			return mResources.TryGetValue(resourceId, out resource) ? resource : null;
		}
	}
}
