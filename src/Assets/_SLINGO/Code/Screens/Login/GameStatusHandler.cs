/*
 * Decides at startup whether this client version may be played. It requests version bounds from
 * the server, classifies the local version against them, raises an event and shows any update or
 * warning popup. When the request fails, it requests a well-known endpoint to tell server
 * maintenance apart from a lost connection. Both of those popups call FetchGameVersion again when
 * they close, so the cycle repeats until a response succeeds. Callers subscribe to the two events,
 * then call FindGameStatus; Destroy drops all subscribers.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameStatusHandler : IDestroyable
{
	/// <summary>
	/// Found fires on the first successful classification. Updated fires on later ones and when the
	/// player postpones a recommended update.
	/// </summary>
	public event Action<GameStatusHandler> OnGameStatusFound;
	public event Action<GameStatusHandler> OnGameStatusUpdated;

	/// <summary>
	/// Seconds allowed for the connectivity request before the no-network popup is shown; it is
	/// measured by summing Time.deltaTime per frame.
	/// </summary>
	private const float PING_TIMEOUT_DURATION = 5f;
	private const string PING_IP_ADDRESS = "http://clients3.google.com/generate_204";

	/// <summary>
	/// Placeholder in the localized maintenance text that is replaced by the retry delay in whole
	/// seconds, 30 with the current interval.
	/// </summary>
	private const string MAINTENANCE_RETRY_REPLACEMENT_TAG = "[30]";
	private const float MAINTENANCE_RETRY_INTERVAL = 30f;

	private GetGameVersionResponse mGameVersion;
	
	private enum EGameStatus : byte
	{
		Unknown,
		Playable,
		UpdateRecommended,
		UpdateRequired,
		Invalid
	}
	/// <summary>
	/// Starts as Unknown, the enum's zero value, and stays Unknown until a successful version
	/// response arrives.
	/// </summary>
	private EGameStatus mGameStatus;

	#region Life Cycle
	public GameStatusHandler() {}

	public void Destroy()
	{
		OnGameStatusFound   = null;
		OnGameStatusUpdated = null;
	}
	#endregion

	#region METHOD
	public void FindGameStatus()
	{
		FetchGameVersion();
	}
	#endregion

	#region ACCESSORS
	/// <summary>
	/// False for UpdateRecommended until the player picks the later option, which switches the
	/// status to Playable.
	/// </summary>
	public bool IsGamePlayable { get { return mGameStatus == EGameStatus.Playable; } }
	#endregion

	#region Event Handlers
	private void RaiseGameStatusFound()
	{
		if (OnGameStatusFound != null)
		{
			OnGameStatusFound(this);
		}
	}

	private void RaiseGameStatusUpdated()
	{
		if(OnGameStatusUpdated != null)
		{
			OnGameStatusUpdated(this);
		}
	}
	#endregion

	#region VERSION REQUEST
	private void FetchGameVersion()
	{
		GetGameVersionRequest gameVersionRequest = new GetGameVersionRequest();
		BelmeZa.MonoSingleton<ServerComManager>.Instance.Request<GetGameVersionResponse>(gameVersionRequest, OnGetGameVersionResponse);
	}
	private void OnGetGameVersionResponse(GetGameVersionResponse aServerResponse)
	{
		// Any failed response leaves the status unchanged and hands over to the ping check, which
		// decides between the maintenance and no-network popups.
		if (!aServerResponse.IsSuccessCode)
		{
			PingNetwork();
			return;
		}

		// True when a status was already known, meaning this is a repeat fetch; that choice
		// selects which event is raised below.
		bool wasUnknown = mGameStatus != EGameStatus.Unknown;

		// The response must be stored first, because GetGameVersionStatus reads its version
		// strings and GetAppURL later reads its store URL.
		mGameVersion = aServerResponse;
		mGameStatus  = GetGameVersionStatus();

		if (wasUnknown)
		{
			RaiseGameStatusUpdated();
		}
		else
		{
			RaiseGameStatusFound();
		}

		// Playable needs no popup; the event raised above is the only signal.
		switch (mGameStatus)
		{
			case EGameStatus.UpdateRecommended:
				DisplayUpdateRecommendedPopup();
				break;
			case EGameStatus.UpdateRequired:
				DisplayUpdateRequiredPopup();
				break;
			case EGameStatus.Invalid:
				DisplayInvalidVersionPopup();
				break;
		}
	}

	/// <summary>
	/// Compares integers from VersionUtil, and the order of checks matters. Example with
	/// MinimumVersion 100, CurrentVersion 110 and MaximumVersion 120: a local 95 gives
	/// UpdateRequired, 105 gives UpdateRecommended, 125 gives Invalid, and 110 or 115 gives
	/// Playable.
	/// </summary>
	private EGameStatus GetGameVersionStatus()
	{
		int minVersion  = VersionUtil.ConvertVersionStringToInt(mGameVersion.CurrentVersion);
		int minMinVersion = VersionUtil.ConvertVersionStringToInt(mGameVersion.MinimumVersion);
		int maxMaxVersion = VersionUtil.ConvertVersionStringToInt(mGameVersion.MaximumVersion);
		

		int gameVersion = VersionUtil.ConvertVersionStringToInt(BelmeZa.MonoSingleton<AppManager>.Instance.m_GameVersion);
		Logger.Log(ELogCategory.Utils, "JDOE :: Version: " + gameVersion, ELogLevel.Info);

		if (gameVersion < minMinVersion)
		{
			return EGameStatus.UpdateRequired;
		}

		if (gameVersion < minVersion)
		{
			return EGameStatus.UpdateRecommended;
		}
		if (gameVersion > maxMaxVersion)
		{
			return EGameStatus.Invalid;
		}
		

		return EGameStatus.Playable;
	}

	private void DisplayUpdateRecommendedPopup()
	{
		var newPopupData                          = new ConfirmationPopupData();
		newPopupData.TitleLocalizationId          = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_TITLE_UPDATE);
		newPopupData.MessageLocalizationId        = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_LABEL_UPDATEAVAILABLE);
		newPopupData.ButtonOkayLocalizationId     = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_BTN_UPDATE);
		newPopupData.ButtonCancelLocalizationId   = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_BTN_LATER);
		newPopupData.PopupClosedCallback          = OnUpdateRecommendedPopupClosed;

		BelmeZa.MonoSingleton<PopupManager>.Instance.ShowPopup(newPopupData);
	}

	private void DisplayUpdateRequiredPopup()
	{
		var newPopupData                   = new GenericMessagePopupData();
		newPopupData.TitleLocalizationId   = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_TITLE_UPDATE);
		newPopupData.MessageLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_LABEL_UPDATEREQUIRED);
		newPopupData.ButtonLocalizationId  = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_BTN_UPDATE);
		newPopupData.PopupClosedCallback   = OnUpdateRequiredPopupClosed;
		// Its close callback only opens the store, so the status stays UpdateRequired and the game
		// never becomes playable from this path.
		newPopupData.KeepPopupOpen		   = true;
		BelmeZa.MonoSingleton<PopupManager>.Instance.ShowPopup(newPopupData);
	}

	private void OnUpdateRecommendedPopupClosed(EPopupResult aPopupResult)
	{
		// Let's update the game.
		if (aPopupResult == EPopupResult.Okay)
		{
			Application.OpenURL(GetAppURL());
		}
		// Let the player choose to update the game later.
		else
		{
			// Cancelling lets the player continue. The handler marks the game playable and raises
			// Updated, so listeners waiting on IsGamePlayable can proceed.
			mGameStatus = EGameStatus.Playable;

			RaiseGameStatusUpdated();
		}
	}

	private void OnUpdateRequiredPopupClosed(EPopupResult aPopupResult)
	{
		// Let's update the game.
		if (aPopupResult == EPopupResult.Okay)
		{
			Application.OpenURL(GetAppURL());
		}
	}

	private string GetAppURL()
	{
		// Every platform gets the Android store URL from the stored response.
		return mGameVersion.AndroidAppUrl;
	}

	/// <summary>
	/// This popup sets no button text and no callback, so nothing fetches the version again after
	/// it is shown.
	/// </summary>
	private void DisplayInvalidVersionPopup()
	{
		var newPopupData                   = new GenericMessagePopupData();
		newPopupData.TitleLocalizationId   = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_TITLE_WARNING);
		newPopupData.MessageLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_LABEL_BROKENVERSION);
		newPopupData.KeepPopupOpen = true;
		BelmeZa.MonoSingleton<PopupManager>.Instance.ShowPopup(newPopupData);
	}
	#endregion
	
	#region PING
	private void PingNetwork()
	{
		// The coroutine runs on AppManager because this handler is not a MonoBehaviour and cannot
		// start coroutines itself.
		BelmeZa.MonoSingleton<AppManager>.Instance.StartCoroutine(PingCoroutine());
	}

	private IEnumerator PingCoroutine()
	{
		float elapsed = 0f;
		WWW  ping = new WWW(PING_IP_ADDRESS);

		while (!ping.isDone)
		{
			yield return null;

			elapsed += Time.deltaTime;

			// The check runs after each frame. Once more than 5 seconds have passed without
			// completion, the no-network popup is shown and the coroutine ends without reading the
			// result.
			if (elapsed > PING_TIMEOUT_DURATION)
			{
				DisplayNoNetworkConnectionPopup();
				yield break;
			}
		}

		// no error, so server is under maintenance.
		if (string.IsNullOrEmpty(ping.error))
		{
			DisplayServerMaintenancePopup();
		}
		// error, so no network connection.
		else
		{
			DisplayNoNetworkConnectionPopup();
		}
	}
	#endregion
	
	#region NETWORK POPUP
	private void DisplayNoNetworkConnectionPopup()
	{
		var newPopupData                   = new GenericMessagePopupData();
		newPopupData.TitleLocalizationId   = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_TITLE_ERROR);
		newPopupData.MessageLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_LABEL_INTERRUPTMESSAGE1);
		newPopupData.ButtonLocalizationId  = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_BTN_RETRY);
		newPopupData.PopupClosedCallback   = OnNoNetworkPopupClosed;
		BelmeZa.MonoSingleton<PopupManager>.Instance.ShowPopup(newPopupData);
	}

	/// <summary>
	/// Every result, whichever button closed the popup, triggers a fresh version request.
	/// </summary>
	private void OnNoNetworkPopupClosed(EPopupResult aPopupResult)
	{
		FetchGameVersion();
	}
	#endregion

	#region MAINTENANCE POPUP
	private void DisplayServerMaintenancePopup()
	{
		// The float interval is truncated to an int only for the displayed message; the auto-close
		// below uses the float.
		int timeTillRetry = (int)MAINTENANCE_RETRY_INTERVAL;

		var messageText = EPopupStringId.GetString(EPopupStringId.POPUP_LABEL_MAINTENANCE);
		messageText     = messageText.Replace(MAINTENANCE_RETRY_REPLACEMENT_TAG, timeTillRetry.ToString());

		var newPopupData                   = new GenericMessagePopupData();
		newPopupData.TitleLocalizationId   = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_TITLE_WARNING);
		newPopupData.SpecificMessage       = messageText;
		newPopupData.KeepPopupOpen         = true;

		// After 30 seconds the popup closes by itself with Okay. That calls
		// OnMaintenancePopupClosed, so the version is requested again with no player input.
		newPopupData.AutoCloseDuration     = MAINTENANCE_RETRY_INTERVAL;
		newPopupData.AutoClosePopupResult  = EPopupResult.Okay;
		
		newPopupData.PopupClosedCallback   = OnMaintenancePopupClosed;
		BelmeZa.MonoSingleton<PopupManager>.Instance.ShowPopup(newPopupData);
	}

	private void OnMaintenancePopupClosed(EPopupResult aPopupResult)
	{
		FetchGameVersion();
	}
	#endregion
}
