#define LOG_ALL

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using Debug = BelmeZa.Debug;
using BelmeZa;

using Facebook.Unity;

using Thanos;
using Thanos.CustomerService;
using Thanos.Core;

/// <summary>
/// Manage all the core functionnality of the game.
/// </summary>
public class AppManager : MonoSingleton<AppManager>
{
	/// <summary>
	/// Called when the app is paused/resumed.
	/// </summary>
	public event Action OnApplicationPaused;
	public event Action OnApplicationResumed;

	/// <summary>
	/// Called when the Facebook merge completed successfully.
	/// </summary>
	public Action FacebookMergeComplete;

	/// <summary>
	/// Called when the required account data was fetched.
	/// </summary>
	public Action AccountDataFetched;
	
	/// <summary>
	/// The Customer Service provider.
	/// </summary>
	public CustomerServiceProvider CustomerService { get; protected set; }
	
	#region -- Inspector Properties --

	/// <summary>
	/// The inspector clamps this to 12–120; it is applied in Start, after Init.
	/// </summary>
	[Range(12, 120)]
	public int m_TargetFPS = 30;
	public bool m_IsUsingSleepMode = true;

	/// <summary>
	/// The game version, read from the bundle on init.
	/// </summary>
	public string m_GameVersion;

	/// <summary>
	/// The display object to enable after all the critical managers are instantiated. (including logo screen)
	/// </summary>
	public GameObject m_StartupGameObject;
	
	public string m_ApplicationHash;

	public List<RData> m_ManagerList;

	#endregion

	private float mSessionStartTimestamp;
	private bool mIsQuitEventTracked;
	private Guid mPauseId;
	private RequiredAccountDataFetcher mRequiredAccountDataFetcher;

	/// <summary>
	/// Called when the app is destroyed.
	/// </summary>
	protected override void OnDestroy()
	{
		// Clearing the events drops every subscriber, so nothing is invoked through this object
		// after it is destroyed.
		OnApplicationPaused = null;
		OnApplicationResumed = null;

		m_ManagerList.Clear();

		// Stops LoadRequiredManagers and any pending DelayCall, so queued callbacks are dropped.
		StopAllCoroutines();

		base.OnDestroy();
	}

	/// <summary>
	/// Init manager.
	/// </summary>
	protected override void Init()
	{
		//If it happens, it means the Inspector was not set up properly.
		if (m_StartupGameObject == null)
		{
			Logger.Log(ELogCategory.Loading,
				"The Startup Game Object was not supplied.",
				ELogLevel.Error, true);
		}
		
		// Must be set before asset bundle version selection, which compares this string against
		// the configured client versions.
		m_GameVersion = NativeFunctions.GetBundleVersion();
        CustomerService = CustomerServiceProvider.Create(ThanosManager.Instance.Config);
        
		Logger.Log(ELogCategory.Utils, "EMAN :: m_GameVersion: "+m_GameVersion, ELogLevel.Warning, false);
		// Only OnApplicationQuit checks this flag; pausing always ends the session.
		mIsQuitEventTracked = true;
		Screen.sleepTimeout = (m_IsUsingSleepMode) ? SleepTimeout.SystemSetting : SleepTimeout.NeverSleep;
		
		//Start the session
		StartSession();
		
		// Loaded managers are parented under this transform, so they survive scene loads along
		// with it.
		DontDestroyOnLoad(gameObject);
		StartCoroutine(LoadRequiredManagers());
	}

	//-----------------------------------------------------------------------------

	/// <summary>
	/// Applies the target frame rate.
	/// </summary>
	private void Start()
	{
		Application.targetFrameRate = m_TargetFPS;
	}

	//-----------------------------------------------------------------------------

	private IEnumerator LoadRequiredManagers()
	{
		// All Load coroutines start together and are awaited as a group; nothing is instantiated
		// until every one has finished.
		List<Coroutine> dataToLoad = new List<Coroutine>();

		int count = m_ManagerList.Count;
		for(int i = 0; i < count; i++)
		{
			dataToLoad.Add(m_ManagerList[i].Load());
		}

		yield return MultiRoutine.StartCoroutines(this, dataToLoad.ToArray());
		
		for(int i = 0; i < count; i++)
		{
			RData rData = m_ManagerList[i];
			
			InstantiateManager(rData);
			// The loaded target is used by InstantiateManager before the data is disposed;
			// reversing these two steps would instantiate from released data.
			rData.Dispose();
		}

		//Wait a bit more just to be dead sure everything is awake
		yield return new WaitForSeconds(0.1f);
		
		// The startup object is activated last so it finds every manager already created.
		CompleteInitialization();
	}

	private void InstantiateManager(RData aManagerRData)
	{
		(Instantiate(aManagerRData.target) as GameObject).transform.parent = transform;
	}

	private void CompleteInitialization()
	{
		m_StartupGameObject.SetActive(true);
	}

	//-----------------------------------------------------------------------------

	/// <summary>
	/// Starts the session.
	/// </summary>
	public void StartSession()
	{
		// Uses real time, so Time.timeScale changes do not affect session length.
		mSessionStartTimestamp = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Ends the session.
	/// </summary>
	/// <param name="aSource">A source.</param>
	public void EndSession(string aSource)
	{
		// The match id is reset even when no ad module exists.
		MatchLauncher.ResetMatchId();
		if (AdModule.IsInstantiated == true)
		{
			// Truncated to whole seconds: a start at 100.0 and an end at 145.7 logs 45.
			float sessionDuration = Time.realtimeSinceStartup - mSessionStartTimestamp;
			AdModule.Instance.PellaNoBI.LogSessionEnd(aSource, (int)sessionDuration);
		}
	}

	/// <summary>
	/// Prevents the end of a session when pausing / quitting the game.
	/// </summary>
	public void PreventQuitEvent()
	{
		mIsQuitEventTracked = false;
	}

	/// <summary>
	/// Waits specified amount of time, then calls the specified method.
	/// </summary>
	/// <param name="aMethod">The method to call.</param>
	/// <param name="aDelayInSeconds">The delay in seconds.</param>
	public void DelayCall(Action aMethod, float aDelayInSeconds)
	{
		// A zero or negative delay runs the method at once, before DelayCall returns.
		if (aDelayInSeconds <= 0.0f)
		{
			aMethod();
		}
		else
		{
			StartCoroutine(DelayCallCoroutine(aMethod, aDelayInSeconds));
		}
	}

	private IEnumerator DelayCallCoroutine(Action aMethod, float aDelayInSeconds)
	{
		yield return new WaitForSeconds(aDelayInSeconds);
		aMethod();
	}

	/// <summary>
	/// Called when the app should be suspended or resumed.
	/// </summary>
	/// <param name="aIsPaused">Set to <c>true</c> if the app was paused.</param>
	private void OnApplicationPause(bool aIsPaused)
	{
		if (aIsPaused)
		{
			// Pausing ends the session and resuming starts a new one, so each foreground period is
			// measured separately.
			EndSession(EGHBIString.SessionEndPause);
			
			if (OnApplicationPaused != null)
			{
				if (ElasticLogger.IsInitialized)
				{
					mPauseId = Guid.NewGuid();
					
					Dictionary<string, object> msgParams = new Dictionary<string, object>();
					msgParams["event"] = "app_paused";
					msgParams["guid"] = mPauseId;
				}

				OnApplicationPaused();
			}
		}
		else
		{
			StartSession();
			
			if (FB.IsInitialized == true)
			{
				// Called only after the Facebook SDK is initialized.
				FB.ActivateApp();
			}
			
			if (OnApplicationResumed != null)
			{
				OnApplicationResumed();
				
				if (ElasticLogger.IsInitialized)
				{
					Dictionary<string, object> msgParams = new Dictionary<string, object>();
					msgParams["event"] = "app_resumed";
					msgParams["guid"] = mPauseId.IsNotNull() ? mPauseId.ToString() : string.Empty;
				}
			}
		}
	}

	/// <summary>
	/// Called when the app is quit.
	/// </summary>
	private void OnApplicationQuit()
	{
		if (mIsQuitEventTracked == true)
		{
			EndSession(EGHBIString.SessionEndQuit);
		}
	}
	
	public void OnFacebookMergeComplete(EAuthenticationErrorCode aErrorCode)
	{
		AuthenticationModule.Instance.OnFacebookMergeComplete -= OnFacebookMergeComplete;
		
		// Success
		if(aErrorCode == EAuthenticationErrorCode.Success)
		{
			// FacebookMergeComplete is invoked right after sign-out is requested, not after the
			// account data fetch; AccountDataFetched marks that.
			SwitchActiveAccount();
			
			{
				if(FacebookMergeComplete != null)
				{
					FacebookMergeComplete();
				}
			}
		}
		// Error
		else
		{
			// Every error path hides the waiter; on success it stays until
			// OnRequiredAccountDataFetched hides it.
			WaiterManager.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);
			
			switch (aErrorCode)
			{
			// The user is asked to confirm; Okay starts the merge again, anything else logs out of
			// Facebook.
			case EAuthenticationErrorCode.FacebookMergeRequiresAction:
				
				ConfirmationPopupData popupData = new ConfirmationPopupData();
				popupData.TitleLocalizationId = EProfileStringId.GetLocalizationId(EProfileStringId.PROFILE_BTN_LINKTOFACEBOOK);
				popupData.MessageLocalizationId = EProfileStringId.GetLocalizationId(EProfileStringId.PROFILE_LINK_CONFIRMMESSAGE);
				popupData.ButtonOkayLocalizationId = EGeneralStringId.GetLocalizationId(EGeneralStringId.GENERAL_ACCEPT);
				popupData.ButtonCancelLocalizationId = EGeneralStringId.GetLocalizationId(EGeneralStringId.GENERAL_CANCEL);
				popupData.PopupClosedCallback = OnFacebookMergeConfirmationPopupClosed;
				PopupManager.Instance.ShowPopup(popupData);
				break;

			case EAuthenticationErrorCode.FacebookMergeIsNotPossible:
				
				FacebookModule.Instance.LogOut();
				
				GenericMessagePopupData messageData = new GenericMessagePopupData();
				messageData.TitleLocalizationId = EProfileStringId.GetLocalizationId(EProfileStringId.PROFILE_LINK_CANTLINKTITLE);
				messageData.MessageLocalizationId = EProfileStringId.GetLocalizationId(EProfileStringId.PROFILE_LINK_CANTLINKMESSAGE);
				messageData.ButtonLocalizationId = EGeneralStringId.GetLocalizationId(EGeneralStringId.GENERAL_OKAY);
				PopupManager.Instance.ShowPopup(messageData);
				break;

			case EAuthenticationErrorCode.FacebookMergeCancelled:
				
				FacebookModule.Instance.LogOut();
				
				// A cancelled merge shows an error only when the connection is down.
				if (!NetworkMessager.Instance.IsConnected)
				{
					PopupManager.Instance.DisplayGenericError();
				}
				break;

				case EAuthenticationErrorCode.CannotRetrieveFacebookInfo:
				GenericMessagePopupData errorNotification = new GenericMessagePopupData();
				errorNotification.ButtonLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_BTN_OK);
				errorNotification.MessageLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_LABEL_INTERRUPTMESSAGE7);
				errorNotification.TitleLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_TITLE_ERROR);
				// Closing this popup reloads the current game screen.
				errorNotification.PopupClosedCallback = OnErrorPopupClosed;
				
				PopupManager.Instance.ShowPopup(errorNotification);
				break;
			
				default:
				
				FacebookModule.Instance.LogOut();
				
				PopupManager.Instance.DisplayGenericError();
				
				break;
			}
		}	
	}
	
	void OnErrorPopupClosed(EPopupResult aResult)
	{
		SlingoScreenManager.Instance.ChangeScreen(SlingoScreenManager.Instance.CurrentGameScreen);
	}


	private void OnFacebookMergeConfirmationPopupClosed(EPopupResult aPopupResult)
	{
		if(aPopupResult == EPopupResult.Okay)
		{
			// The waiter is shown before the merge request and hidden by whichever completion path
			// follows.
			WaiterManager.Instance.DisplayWaiter(EScreens.Waiter.BasicWaiter);
			
			AuthenticationModule.Instance.OnFacebookMergeComplete += OnFacebookMergeComplete;
			AuthenticationModule.Instance.MergeWithFacebookAccount();
		}
		else
		{
			FacebookModule.Instance.LogOut();
		}
	}


	private void SwitchActiveAccount()
	{
		// We need to sign the user out from his original account, as the email address that he is currently signed in with
		// will cause problems because we will be merging an existing account to FB, and we can't have the same email address
		// on two accounts.
		AuthenticationModule.Instance.OnUserSignedOut += OnUserSignedOut;
		
		// The re-authentication as a Facebook user waits for OnUserSignedOut.
		AuthenticationModule.Instance.SignUserOut(true);
	}


	private void OnUserSignedOut(EAuthenticationErrorCode aErrorCode)
	{
		AuthenticationModule.Instance.OnUserSignedOut -= OnUserSignedOut;
		
		// Stored login data is cleared and saved before re-authentication, so a failed switch does
		// not leave the old credentials.
		LocalSaveManager.Instance.LoginData.Clear();
		LocalSaveManager.Instance.LoginData.Save();
		
		// Sign the user into their another account
		AuthenticateFacebookRequest payload = new AuthenticateFacebookRequest();
		// Requires a current Facebook access token; this runs only after a successful merge.
		payload.token = AccessToken.CurrentAccessToken.TokenString;
		payload.SwrveToken = SwrveComponent.Instance.SDK.UserId;
		payload.DeviceType = (byte)DeviceUtil.GetCurrentDeviceType();
		
		AuthenticationModule.Instance.OnConnectionComplete += OnSwitchUserConnectionComplete;
		AuthenticationModule.Instance.AuthenticateAsFacebookUser(payload);
	}


	private void OnSwitchUserConnectionComplete(EConnectionErrorCode aErrorCode)
	{
		AuthenticationModule.Instance.OnConnectionComplete -= OnSwitchUserConnectionComplete;
		
		FetchRequiredAccountData();
	}


	void FetchRequiredAccountData()
	{
		// An existing fetcher is reused so the completion handler is subscribed only once.
		if(mRequiredAccountDataFetcher == null)
		{
			mRequiredAccountDataFetcher = new RequiredAccountDataFetcher();
			mRequiredAccountDataFetcher.OnProcessCompleted += OnRequiredAccountDataFetched;
		}

		mRequiredAccountDataFetcher.StartProcess();
	}


	void OnRequiredAccountDataFetched(bool aIsProcessSuccessful, Enum aErrorCode)
	{
		WaiterManager.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);

		// The fetcher is detached and destroyed before any callbacks run, so a new fetch starts
		// clean.
		mRequiredAccountDataFetcher.OnProcessCompleted -= OnRequiredAccountDataFetched;
		mRequiredAccountDataFetcher.Destroy();
		mRequiredAccountDataFetcher = null;
		
		if (aIsProcessSuccessful == true)
		{
			{
				// Keep the locally stored email address and switch the login type to Facebook.
				LocalLoginData loginData = LocalSaveManager.Instance.LoginData;
				// The email address is kept while the login type switches to Facebook and the
				// third value is emptied.
				loginData.UpdateValues(ELoginProcessType.Facebook, loginData.EmailAddress, string.Empty);
                loginData.Save();
			}
		}
		else
		{
			Logger.Log(ELogCategory.Loading, "User Data could not be fetched (error: '" + aErrorCode + "').", ELogLevel.Error, false);
			PopupManager.Instance.DisplayGenericError();
		}
		
		// Invoked on success and failure alike; listeners must check the account state themselves.
		if(AccountDataFetched != null)
		{
			AccountDataFetched();
		}
	}
    
    public void OnFriendInviteClosed(Facebook.Unity.IAppRequestResult aFBResult)
    {
        // A cancelled dialog sends no request and logs no invite events.
        if (aFBResult.Cancelled == true)
            return;

        List<string> facebookFriendIds = aFBResult.To.ToList();
        IncentivizedFriendInviteRequest request = PrepareInviteRequestPayload(facebookFriendIds);
        ServerComManager.Instance.Request<IncentivizedFriendInviteResponse>(request, InviteResponseCallback);
        
        // sending BI for invitees
        for(int i=0; i < request.FacebookIdList.Count; i++)
        {
            // One event per invitee, always with accepted set to 0.
            Dictionary<string, object> aInviteFriedParams = VELNOROHandler.GetSharedExtensionData();
            aInviteFriedParams.Add("friend_id", request.FacebookIdList[i]);
            aInviteFriedParams.Add("accepted", 0);
            AdModule.Instance.PellaNoBI.LogEvent(EGHBIEvent.FriendInvite, request.FacebookIdList[i], "0", "-", aInviteFriedParams);
        }
    }
    
    private void InviteResponseCallback(IncentivizedFriendInviteResponse serverResponse)
    {
        // A non-success status is only logged; the invite is not retried.
        switch (serverResponse.StatusCode)
        {
        case EResponseStatusCode.Success:
            break;
        default:
            Debug.LogError("InviteResponseCallback didn't have a proper response : " + serverResponse.StatusCode.ToString());
            break;
        }    
    }
    
    private IncentivizedFriendInviteRequest PrepareInviteRequestPayload(List<string> FBresponse)
    {
        IncentivizedFriendInviteRequest requestPayload = new IncentivizedFriendInviteRequest();
        requestPayload.FacebookIdList = new List<string>();
        requestPayload.FacebookIdList = FBresponse;

        return requestPayload;
    }
}
