/*
 * Keeps the player's profile state from the server and works out whether the daily reward can be
 * claimed. FetchUserProfile sends a request. Its callback stores the profile, weekly results,
 * free-respin date and last reward claim time, raises OnUserProfileFetched, then sets the
 * FtueModule tutorial flag and sends win and loss counters to Swrve. IsDailyRewardReady compares
 * the stored claim time with the latest configured reset hour that has passed in server time. A
 * successful ClaimDailyReward adds the items to the inventory and moves the claim time to now, so
 * later checks return false until the next reset.
 */
using System;
using System.Collections.Generic;

using allalor.common.patterns;
using com.garrarel.snowstorm.template;
using com.garrarel.slingo.templates;
using BelmeZa;

public class ProfileModule : AbstractModule<ProfileModule>
{
	/// <summary>
	/// Set only by UpdateUsername, always in UsernameUtil's formatted form.
	/// </summary>
	private string mUsername;
	private PlayerProfile mUserProfile;
	/// <summary>
	/// Comes from the profile response and is overwritten locally by ConsumeDailyFreeRespin.
	/// </summary>
	private DateTime mLastDailyFreeRespinDate;
	/// <summary>
	/// Parsed from the profile response and replaced with server time after a successful claim;
	/// IsDailyRewardReady measures it against the reset cutoff.
	/// </summary>
	private DateTime mLastDailyRewardClaim;
	private InventoryItem mLastDailyRewardItem;
    /// <summary>
    /// Keeps its value until ClearWeeklyResultsData or a response that carries new weekly data.
    /// </summary>
    private WeeklyResultsData mWeeklyResultsData;
	
	#region Events

	/// <summary>
	/// Raised with UserProfileNotFetched when the request fails, or with Success once the profile
	/// fields are stored.
	/// </summary>
	public event Action<EProfileErrorCode> OnUserProfileFetched;
	/// <summary>
	/// Gets the granted item list on Success and null for both failure codes.
	/// </summary>
	public event Action<EProfileErrorCode, List<InventoryItem>> OnDailyRewardClaimed;
	
	#endregion

	#region Module Interface

	protected override void HandleModuleReady ()
	{
	}

	protected override void HandleTemplateFilesUpdated ()
	{
	}

	protected override void HandleUserSignedOut ()
	{
	}

	#endregion

    #region Properties

	public string UserName
	{
		get
		{
			return(mUsername);
		}
	}

	public PlayerProfile UserProfile
	{
		get
		{
			return(mUserProfile);
		}
	}	

	public DateTime LastDailyFreeRespinDate
	{
		get
		{
			return(mLastDailyFreeRespinDate);
		}
	}
	
	#endregion

	#region Requests
	
	// Get
	public void FetchUserProfile()
	{
		GetUserProfileRequest request = new GetUserProfileRequest();
		ServerComManager.Instance.Request<GetUserProfileResponse>(request, OnGetUserProfileResponse);
	}

	// Response
	private void OnGetUserProfileResponse(GetUserProfileResponse aServerResponse)
	{
		// A failed request leaves every stored field as it was, so earlier profile values stay
		// readable.
		if(!aServerResponse.IsSuccess)
		{
			NotifyUserProfileFetched(EProfileErrorCode.UserProfileNotFetched);
			return;
		}

		mUserProfile = PlayerProfile.FromServerResponse(aServerResponse);

        // A response without weekly data keeps the previous results, so they last until they are
        // cleared.
        if (aServerResponse.WeeklyResultsData != null)
        {
            mWeeklyResultsData = aServerResponse.WeeklyResultsData;
        }

		mLastDailyFreeRespinDate = aServerResponse.LastDailyFreeRespinDate;

		Logger.Log(ELogCategory.Server, "QORIN:: aServerResponse.LastDailyRewardClaim: "+aServerResponse.LastDailyRewardClaim);

		// This text becomes the reference time that IsDailyRewardReady compares with the reset
		// cutoffs.
		mLastDailyRewardClaim = DateTime.Parse(aServerResponse.LastDailyRewardClaim);

		// Listeners are notified before the tutorial flag and Swrve properties are updated, so
		// handlers still see the previous FtueModule flag.
		NotifyUserProfileFetched(EProfileErrorCode.Success);

        // The tutorial counts as pending only if the server says it is incomplete and the tutorial
        // is enabled; a disabled tutorial always clears the flag.
        if (!mUserProfile.IsTutorialCompleted && FtueModule.Instance.m_TutorialEnabled)
        {
            FtueModule.Instance.m_TutorialNotCompleted = true;
        }
        else
        {
            FtueModule.Instance.m_TutorialNotCompleted = false;
        }

        // Send User Data for Swrve.
        UpdateSwrveUserProperties(aServerResponse);
	}

    private void UpdateSwrveUserProperties(GetUserProfileResponse serverResponse)
    {
        // Swrve's UserUpdate takes string values, so each server counter is converted to text
        // under a fixed property key.
        Dictionary<string, string> userProperties = new Dictionary<string, string>();
        userProperties.Add("games_won", serverResponse.GamesWon.ToString());
        userProperties.Add("games_lost", serverResponse.GamesLost.ToString());
        userProperties.Add("matches_sent", serverResponse.TotalMatchSent.ToString());
        userProperties.Add("matches_received", serverResponse.TotalMatchReceived.ToString());
        userProperties.Add("daily_ads_viewed", serverResponse.DailyAdRewardViews.ToString());
        SwrveComponent.Instance.SDK.UserUpdate(userProperties);
    }
	
	private void NotifyUserProfileFetched(EProfileErrorCode aErrorCode)
	{
		if(OnUserProfileFetched != null)
		{
			OnUserProfileFetched(aErrorCode);
		}
	}
	
	
	// Change User Language
	public void ChangeUserLanguage(ELanguage aLanguage)
	{
		// Culture, localizer and saved preference all change before the server is asked, so the
		// device language does not wait for the server reply.
		LocalizationUtil.SetActiveCultureInfo(aLanguage);
		LocalizerManager.Instance.ChangeLanguage (aLanguage);
		LocalSaveManager.Instance.PreferencesData.SelectedLanguage = aLanguage;
		LocalSaveManager.Instance.PreferencesData.Save ();
		
		ChangeUserLanguageRequest request = new ChangeUserLanguageRequest(aLanguage);
		ServerComManager.Instance.Request<ChangeUserLanguageResponse>(request, OnChangeUserLanguageResponse);
	}
	
	private void OnChangeUserLanguageResponse(ChangeUserLanguageResponse aServerResponse)
	{
		// don't do anything for now
	}

	#endregion

	#region Weekly Results

    public WeeklyResultsData WeeklyResults
    {
        get 
        {
            return mWeeklyResultsData;
        }
    }

    public void ClearWeeklyResultsData()
    {
        mWeeklyResultsData = null;
    }

    #endregion // Weekly Results

    #region Daily Rewards
    
	public InventoryItem GetLastDailyReward()
	{
		return mLastDailyRewardItem;
	}

	public bool IsDailyRewardReady()
	{
		DailyRewardConfig dailyRewardConfig = TemplateManager.Instance.GetFirstTemplate<DailyRewardConfig>();

		// With no reset hours configured, the reward is never reported ready.
		if(dailyRewardConfig.resetHoursList.Count == 0)
		{
			return false;
		}

		// Get server current time
		DateTime siteCurrentDT = TimeModule.Instance.ServerTime;

		// Get server yesterday time
		DateTime siteYesterdayDT = TimeModule.Instance.ServerTime;
		// Only the date part of yesterday is used, for reset hours that have not yet come today.
		siteYesterdayDT = siteYesterdayDT.AddDays (-1);
		
		// Create List of DateTime objects where these DateTime objects are calculated from server current time
		List<DateTime> dateTimeList = new List<DateTime>();
		// Example: at 10:30 on day D with resets [0, 12], 0 gives D 00:00 and 12 gives D-1 12:00;
		// after sorting, the cutoff is D 00:00.
		foreach(int hour in dailyRewardConfig.resetHoursList)
		{
			// Veryfy reset hours are valid
			if(hour < 0 || hour > 23)
			{
				continue;	
			}
			
			// A reset hour equal to the current hour counts as already passed today.
			if(hour > siteCurrentDT.Hour)
			{
				// For reset hours that are bigger than current hour, we use yesterday date to create DateTime
				dateTimeList.Add(new DateTime(siteYesterdayDT.Year, siteYesterdayDT.Month, siteYesterdayDT.Day, hour, 0, 0));
			}
			else
			{
				// For the other reset hours that are smaller or equal to current hour, we use current date to create DateTime
				dateTimeList.Add(new DateTime(siteCurrentDT.Year, siteCurrentDT.Month, siteCurrentDT.Day, hour, 0, 0));
			}
			
		}
		
		// Order the reset hours from eariest time to latest time
		dateTimeList.Sort();
		
		// Get latest time as cutoff time
		DateTime cutoffDT = dateTimeList[dateTimeList.Count-1];
		
		// Now compare player's last daily reward claim with this cutoff time
		if(mLastDailyRewardClaim.CompareTo(cutoffDT) < 0)
		{
			// If player last claim time is earlier than cutoff time, we believe player is able to claim daily reward again

			return true;
		}
		else
		{
			// Otherwise wait until next round comparison
			return false;
		}
	}

	/// <summary>
	/// The server decides whether a claim is allowed; the result arrives in
	/// OnDailyRewardResponseReceive.
	/// </summary>
	public void ClaimDailyReward()
	{
		ProfileDailyRewardRequest request = new ProfileDailyRewardRequest();
		ServerComManager.Instance.Request<ProfileDailyRewardResponse>(request, OnDailyRewardResponseReceive);
	}

	private void OnDailyRewardResponseReceive(ProfileDailyRewardResponse aServerResponse)
	{
		// A transport failure maps to DailyRewardRequestFailed, and any non-success status maps to
		// DailyRewardAlreadyClaim.
		if (aServerResponse.IsSuccess == false)
		{
			RaiseDailyReward (EProfileErrorCode.DailyRewardRequestFailed, null);
		}
		else
		{
			switch (aServerResponse.StatusCode)
			{
			case EResponseStatusCode.Success:
				List<InventoryItem> itemList = aServerResponse.ItemList;
				// A null or empty list skips the inventory update but still records the claim and
				// raises Success.
				if(itemList != null && itemList.Count > 0)
				{
					InventoryModule.Instance.AddInventoryItems(itemList, EGHBIString.SourceDailyReward);
				}
				
				// Setting the claim time locally makes IsDailyRewardReady return false until the
				// next cutoff, without fetching the profile again.
				mLastDailyRewardClaim = TimeModule.Instance.ServerTime;
				RaiseDailyReward (EProfileErrorCode.Success, itemList);
				break;
			default:
				RaiseDailyReward (EProfileErrorCode.DailyRewardAlreadyClaim, null);
				break;
			}
		}
	}

	private void RaiseDailyReward(EProfileErrorCode aResponse, List<InventoryItem> rewards)
	{
		if (OnDailyRewardClaimed != null) {
			OnDailyRewardClaimed (aResponse, rewards);
		}
	}

	#endregion // Daily rewards

	#region Ftue/Tutorial

    /// <summary>
    /// Only notifies the server; the local FtueModule flag is not changed here.
    /// </summary>
    public void TutorialComplete()
    {
		TutorialCompleteRequest request = new TutorialCompleteRequest();
		ServerComManager.Instance.Request<TutorialCompleteResponse>(request,OnTutorialComplete);
    }
    
	// Response
	private void OnTutorialComplete(TutorialCompleteResponse aServerResponse)
	{

    }

    public void TutorialReset()
    {
        // The flag is set before the request, so the tutorial is marked pending whatever the
        // server replies.
        FtueModule.Instance.m_TutorialNotCompleted = true;

        TutorialResetRequest request = new TutorialResetRequest();
        ServerComManager.Instance.Request<TutorialResetResponce>(request, OnTutorialReset);
    }

    public void OnTutorialReset(TutorialResetResponce aServerResponse)
    {
    }
	
	#endregion // Ftue/Tutorial

	#region Username

	public void UpdateUsername(string aUsername)
	{
		mUsername = UsernameUtil.FormatUsername(aUsername);
	}

	#endregion // Username

	#region Vanity Titles

	/// <summary>
	/// Returns a new empty list on each call.
	/// </summary>
	public List<string> GetAvailableVanityTitles()
	{
		List<string> titleIdList = new List<string>();
		return(titleIdList);
	}

	#endregion // Vanity Titles


	#region Daily Free Respin

	public void ConsumeDailyFreeRespin()
	{
		// Records the server time locally only; no request is sent.
		mLastDailyFreeRespinDate = TimeModule.Instance.ServerTime;
	}

	#endregion // Daily Free Respin
}
