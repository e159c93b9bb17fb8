using UnityEngine;
using Debug = BelmeZa.Debug;
using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Linq;

using BelmeZa;
using ObreVik;
using SwrveUnity;
using SwrveUnity.Messaging;

/// <summary>
/// Swrve setup starts from the AbstractModule HandleModuleReady hook, and the three listener
/// interfaces are what InitializeSWRVE hands to the SDK.
/// </summary>
public class NotificationModule : AbstractModule<NotificationModule>, ISwrveCustomButtonListener, ISwrvePushNotificationListener, ISwrveMessageListener
{
	public RData m_SWRVEGameObjectRData;
	public SwrveEnvironmentConfiguration m_SwrveEnvironmentConfiguration;
	/// <summary>
	/// Keeps its inspector value except in the live environment, where ConfigurePushNotifications
	/// forces it to false.
	/// </summary>
	public bool m_IsSandbox;
	/// <summary>
	/// Set to true when a push payload's _p value matches a code below; nothing in this class
	/// resets either flag to false.
	/// </summary>
	public bool m_OpenFromResultReadyNotification = false;
	public bool m_OpenFromChallengeReceiveNotification = false;
	
	/// <summary>
	/// SwrveShowMessage runs after the input blocker is shown in OnShow, and SwrveDismissMessage
	/// runs after it is closed in OnDismiss; both may be null.
	/// </summary>
	public Action SwrveShowMessage;
	public Action SwrveDismissMessage;
	
	public const string RINGO_CURRENCY_NAME = "Ringo";
	
	private const string CROSS_PROMO_RESOURCE = "cross_promo";
	/// <summary>
	/// Compared with item.Value.ToString() of the _p payload entry, so the payload text must match
	/// these strings exactly.
	/// </summary>
	private const string MATCH_RESULT_READY_ANDROID = "22117";
	private const string CHALLENGE_RECEIVED_ANDROID = "22118";
	private const string MATCH_RESULT_READY_IOS = "20257";
	private const string CHALLENGE_RECEIVED_IOS = "20256";
	
	#region states
	/// <summary>
	/// Swrve listeners are registered only here, so push and message callbacks reach this module
	/// only after the module is ready.
	/// </summary>
	protected override void HandleModuleReady()
	{
		InitializeSWRVE();
	}
	protected override void HandleTemplateFilesUpdated()
	{}
	protected override void HandleUserSignedOut()
	{}
	#endregion

	/// <summary>
	/// Configures the push notifications.
	/// </summary>
	private void ConfigurePushNotifications()
	{
		// Outside the live environment, m_IsSandbox keeps whatever value it already has.
		if(EnvironmentUtil.IsLiveEnvironment)
		{
			m_IsSandbox = false;
		}

		// The set holds only the permission event, the same named event that
		// AskForPushNotificationsPermission sends, and it replaces whatever PushNotificationEvents
		// held before.
		HashSet<string> loPushList = new HashSet<string>();
		loPushList.Add(ESwrveCustomEvent.PUSH_NOTIFICATION_PERMISSION);

		SwrveComponent.Instance.Config.PushNotificationEvents = loPushList;
	}
	
	public void InitializeSWRVE() 
	{
		// Runs first, so PushNotificationEvents is already assigned when the listeners are set.
		ConfigurePushNotifications();
			
		// Set Push notification listener callback functions.
		SwrveComponent.Instance.SDK.PushNotificationListener = this;
		// Set the in-app message listener.
		SwrveComponent.Instance.SDK.GlobalMessageListener = this;
		SwrveComponent.Instance.SDK.GlobalCustomButtonListener = this;
	}
	
	public void AskForPushNotificationsPermission()
	{
		SwrveComponent.Instance.SDK.NamedEvent(ESwrveCustomEvent.PUSH_NOTIFICATION_PERMISSION);
	}
	
	/// <summary>
	/// Sends the swrve custom event.
	/// </summary>
	/// <param name="aEventName">A event name.</param>
	public void SendSwrveCustomEvent(string aEventName)
	{
		SwrveComponent.Instance.SDK.NamedEvent(aEventName);
	}
	
	/// <summary>
	/// Sends the swrve custom event.
	/// </summary>
	/// <param name="aEventName">A event name.</param>
	/// <param name="payload">Payload.</param>
	public void SendSwrveCustomEvent(string aEventName, Dictionary<string, string> payload)
	{
		SwrveComponent.Instance.SDK.NamedEvent(aEventName, payload);
	}
	
	/// <summary>
	/// Sends the swrve user update.
	/// </summary>
	/// <param name="props">Properties.</param>
	public void SendSwrveUserUpdate(Dictionary<string, string> props)
	{
		SwrveComponent.Instance.SDK.UserUpdate(props);
	}
	
	/// <summary>
	/// Updates the badge count.
	/// </summary>
	/// <param name="count">Count.</param>
	public void UpdateBadgeCount(int count)
	{
		// In the editor the native badge call is skipped and the count is ignored.
		if(Application.isEditor)
		{
			return;
		}

		Thanos.Core.App.SetBadgeCount(count);
	}
	
	/// <summary>
	/// Informs the application listeners that a remote notification has arrived.
	/// </summary>
	/// <param name="notificationJson">Notification json.</param>
	public void OnNotificationReceived(Dictionary<string, object> notificationJson)
	{
		Logger.Log(ELogCategory.Notification, "Remote Notification received.", ELogLevel.Info);
		RewardPushNotificationCampaign(notificationJson, true); // Claim Automatically
	}

	/// <summary>
	/// Informs the application listeners that the Push Notification has opened the app.
	/// </summary>
	/// <param name="notificationJson">Notification json.</param>
	public void OnOpenedFromPushNotification(Dictionary<string, object> notificationJson)
	{
		Logger.Log(ELogCategory.Notification, "OnOpenedFromPushNotification", ELogLevel.Info);
		RewardPushNotificationCampaign(notificationJson, false); // Claim After game is opened
	}
	
	/// <summary>
	/// Rewards the push notification campaign.
	/// </summary>
	/// <param name="loRemoteNotificationJSON">Remote notification JSON.</param>
	void RewardPushNotificationCampaign(Dictionary<string, object> loRemoteNotificationJSON, bool isAutomatic)
	{
		// Payload keys are converted to ESwrveDeeplinks first; if two keys convert to the same
		// value, Dictionary.Add throws ArgumentException and nothing after it runs.
		Dictionary<ESwrveDeeplinks, object> loNotificationJSON = new Dictionary<ESwrveDeeplinks, object>();
		ESwrveDeeplinks loEnum = ESwrveDeeplinks.campaignid;
		
		foreach (KeyValuePair<string, object> item in loRemoteNotificationJSON)
		{
			loEnum = item.Key.ToEnum<ESwrveDeeplinks>();
			loNotificationJSON.Add(loEnum, item.Value);
		}
		
		foreach (KeyValuePair<ESwrveDeeplinks, object> item in loNotificationJSON)
		{
			Logger.Log(ELogCategory.Notification, "Key: " + item.Key + ", Value: " + item.Value);
			// Keys other than _p and the three campaign keys are only logged.
			switch(item.Key)
			{
				case ESwrveDeeplinks._p:
					// A _p value equal to CHALLENGE_RECEIVED_ANDROID sets only the challenge flag;
					// a value matching neither code leaves both flags as they were.
					if(item.Value.ToString() == MATCH_RESULT_READY_ANDROID)
					{
						Logger.Log(ELogCategory.Notification, "Result ready!");
						m_OpenFromResultReadyNotification = true;
					}
					if(item.Value.ToString() == CHALLENGE_RECEIVED_ANDROID )
					{
						Logger.Log(ELogCategory.Notification, "Challenge receive!");
						m_OpenFromChallengeReceiveNotification = true;
					}
					break;
				case ESwrveDeeplinks.campaignid:
				case ESwrveDeeplinks.PNcampaign:
				case ESwrveDeeplinks.IAMcampaign:
					// When the notification is received while the app is running, the reward is
					// claimed now. When the app is opened from it, only the id is stored, and with
					// several campaign keys in one payload each overwrites the one before.
					if (isAutomatic)
					{
						Logger.Log(ELogCategory.Notification, "Claim Reward + " + item.Value.ToString() + " from : " + item.Key);
						CampaignModule.Instance.ClaimCampaignReward(item.Value.ToString(), item.Key);
					}
					else
					{
						Logger.Log(ELogCategory.Notification, "Setting Claim Reward in CampaignModule");
						CampaignModule.Instance.CurrentUnclaimedCampaignId = item.Value.ToString();
					}
					break;
			}
		}
		
		// The flags are checked after the loop and are never cleared here, so one left true by an
		// earlier payload also counts. With a profile loaded and the player on neither the match
		// screen nor the main menu, the game switches to the main menu.
		if(m_OpenFromResultReadyNotification || m_OpenFromChallengeReceiveNotification)
		{
			if(ProfileModule.Instance.UserProfile != null)
			{
				if(
					SlingoScreenManager.Instance.CurrentGameScreen != EScreens.Game.MatchScreen && 
					SlingoScreenManager.Instance.CurrentGameScreen != EScreens.Game.MainMenuScreen)
				{
					SlingoScreenManager.Instance.ChangeScreen(EScreens.Game.MainMenuScreen);
				}
			}
		}
	}
	
	/// <summary>
	/// Informs the application listeners that a registered in-app action button has been pressed. It passes the action string previously registered with Swrve In-App campaigns.
	/// </summary>
	/// <param name="customAction">Custom action.</param>
	public void OnAction(string customAction)
	{
		Logger.Log(ELogCategory.Notification, "In-App Action received: " + customAction);
		
		try 
		{
			// new Uri(string) needs an absolute URI, so a bare action such as
			// campaignid=5&crosspromo=x throws UriFormatException and is handled by
			// PerformSWRVEActions in the catch.
			Uri instanceURI = new Uri(customAction);
			// This runs before the branch, so every action that parses is logged, whether it is a
			// swrve link or an external URL.
			AdModule.Instance.PellaNoBI.LogEvent(EGHBIEvent.UiAction, VELNOROActions.SwrveDeeplink, "click", instanceURI.ToString(), VELNOROHandler.GetSharedExtensionData());
			if (instanceURI.Scheme == "swrve")
			{
				FollowSWRVEDeepLink(instanceURI);
			}
			else
			{
				Application.OpenURL(customAction);
			}
		}
		catch (UriFormatException e)
		{
			Logger.Log(ELogCategory.Notification, "Given SWRVE action was not a valid URI: " + e.Message);	
			PerformSWRVEActions(customAction);
		}
	}
	
	void OpenApp(string packageName)
	{
		bool launchWithMarket = false;
		
		// Reaches the current activity's PackageManager through AndroidJavaClass.
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject pm = currentActivity.Call<AndroidJavaObject>("getPackageManager");
		
		AndroidJavaObject launchIntent = null;
		
		try
		{
			// If this lookup throws or returns null, the store page for the package opens instead
			// of the app.
			launchIntent = pm.Call<AndroidJavaObject>("getLaunchIntentForPackage", packageName);
		}
		catch(Exception e)
		{
			launchWithMarket = true;
		}
		
		if(!launchWithMarket && launchIntent != null)
		{
			currentActivity.Call("startActivity", launchIntent);
		}
		else
		{
			Application.OpenURL("market://details?id=" + packageName);
		}
		
		// Each Java wrapper is disposed once the launch is done; launchIntent is checked first
		// because it stays null when the lookup failed.
		jc.Dispose();
		currentActivity.Dispose();
		pm.Dispose();
		
		if(launchIntent != null)
		{
			launchIntent.Dispose();
		}
	}
	
	/// <summary>
	/// Follows the SWRVE deep link.
	/// </summary>
	void FollowSWRVEDeepLink(Uri uri)
	{
		NameValueCollection qscoll = new NameValueCollection();
		// The query is split on & and each part on =. A part without = or with more than one =
		// gets an empty value, so ?event=x&flag gives event=x and flag=empty, and a=b=c gives
		// a=empty. Values are not URL-decoded.
		string[] querystring = Regex.Split(uri.Query.TrimStart(new char[] {'?'}), "&");
		
		foreach (string item in querystring)
		{
			String[] kvpair = Regex.Split(item, "=");
			if (kvpair.Length == 2)
			{
				qscoll.Add(kvpair[0], kvpair[1]);
			}
			else
			{
				qscoll.Add(kvpair[0], string.Empty);
			}
		}

		// Only the event parameter is used, and it is sent as a Swrve named event at the end of
		// the frame rather than inside the button callback.
		if (!string.IsNullOrEmpty(qscoll.Get("event")))
		{
			StartCoroutine(DelayedNamedEvent(qscoll.Get("event")));
		}
	}
	
	/// <summary>
	/// Performs the SWRVE actions.
	/// </summary>
	/// <param name="customAction">Custom action.</param>
	private void PerformSWRVEActions(string customAction)
	{
		Dictionary<ESwrveDeeplinks, string> loActionList = new Dictionary<ESwrveDeeplinks, string>();
		// Parts without = are dropped, text after a second = is ignored (a=b=c gives a→b), and a
		// repeated key makes Dictionary.Add throw ArgumentException.
		string[] loKeyValues = customAction.Split(new char[]{'&'});
		
		foreach(string item in loKeyValues)
		{
			string[] loKeyValues2 = item.Split(new char[]{'='});
			if(loKeyValues2.Length > 1)
			{
				ESwrveDeeplinks loEnum = loKeyValues2[0].ToEnum<ESwrveDeeplinks>();
				loActionList.Add(loEnum, loKeyValues2[1]);
			}
		}
		
		foreach(KeyValuePair<ESwrveDeeplinks, string> item in loActionList)
		{
			switch(item.Key)
			{
				case ESwrveDeeplinks.campaignid:
				case ESwrveDeeplinks.PNcampaign:
				case ESwrveDeeplinks.IAMcampaign:
					CampaignModule.Instance.ClaimCampaignReward(item.Value, item.Key);
					break;
				// The click is logged first; then the app named by the value is launched, or its
				// store page opens.
				case ESwrveDeeplinks.crosspromo:
					AdModule.Instance.PellaNoBI.LogEvent(EGHBIEvent.UiAction, VELNOROActions.CrossPromoInstall, "click", item.Value , VELNOROHandler.GetSharedExtensionData());
					OpenApp(item.Value);
					break;
				case ESwrveDeeplinks.iosNotification:
					AskForPushNotificationsPermission();
					break;
				case ESwrveDeeplinks.purchaseiap:
					PurchaseModule.Instance.PurchaseInAppItem(item.Value, ESwrveDeeplinks.purchaseiap.ToString());
					Logger.Log(ELogCategory.Notification, "SWRVE: purchase from message. " + item.Value);
					break;
				// Any other key only logs a warning with the whole action string.
				default:
					Debug.LogWarning("NotificationModule.PerformSWRVEActions has unhandled case for : " + customAction);
					break;
			}
		}
	}

	/// <summary>
	/// Delayeds the named event using a coroutine
	/// </summary>
	/// <param name="eventName">Event name.</param>
	/// <param name="payload">Payload.</param>
	private IEnumerator DelayedNamedEvent(string eventName, Dictionary<string,string> payload = null)
	{
		// The named event is deferred until the current frame has finished rendering.
		yield return new WaitForEndOfFrame();
		
		SwrveComponent.Instance.SDK.NamedEvent(eventName, payload);
	}
	
	#region ISwrveMessageListener implementation
	public void OnShow(SwrveMessageFormat format)
	{
		// Blocks input on the InputBlocker layer while the Swrve message is up; OnDismiss closes
		// that same layer.
		BlockerMessagePopupData blockerPopup = new BlockerMessagePopupData();
		blockerPopup.TargetLayer = SlingoScreenManager.Instance.GetLayerByName (ELayers.InputBlocker.ToString());
		PopupManager.Instance.ShowPopup(blockerPopup);
		
		if(SwrveShowMessage != null)
			SwrveShowMessage();
	}
	
	public void OnShowing(SwrveMessageFormat format)
	{}
	
	public void OnDismiss(SwrveMessageFormat format)
	{
		PopupManager.Instance.ClosePopupLayer(ELayers.InputBlocker);
		
		if(SwrveDismissMessage != null)
			SwrveDismissMessage();
	}
	#endregion

	#region XPromo
	/// <summary>
	/// Converts a 64-bit integer to 32-bit by keeping only the lower 32 bits of the 64-bit number.
	/// </summary>
	/// <returns>The int64 value to int32 hack.</returns>
	/// <param name="val">Value.</param>
	protected int ConvertInt64ToInt32Hack(long val)
    {
		// The mask keeps the low 32 bits, and the cast reads bit 31 as the sign: 0x100000005 gives
		// 5, and 0xFFFFFFFF gives -1.
		return (int)(val & 0xFFFFFFFF);
    }
	
	public void InitializeXPromoButton(CrossPromoHandler xPromoButton)
	{
		// A null button returns at once. A missing cross_promo resource leaves the button
		// untouched, and a null SwrveComponent.Instance only logs an error.
		if(xPromoButton == null)
		{
			return;
		}
		
		if(SwrveComponent.Instance != null)
		{
			SwrveUnity.ResourceManager.SwrveResource xpromoResource =  SwrveComponent.Instance.SDK.ResourceManager.GetResource(CROSS_PROMO_RESOURCE);
			
			if(xpromoResource != null)
			{
				// The attributes are applied first, then the button refreshes and checks whether
				// the promoted app is installed.
				xPromoButton.SetAttributes(xpromoResource.Attributes);
				xPromoButton.UpdateButton();
				xPromoButton.CheckAppInstalled();
			}
		}
		else
		{
			Debug.LogError("NotificationModule.InitializeXPromoButton does not have a Swrve Instance.");
		}
	}
	#endregion
}
