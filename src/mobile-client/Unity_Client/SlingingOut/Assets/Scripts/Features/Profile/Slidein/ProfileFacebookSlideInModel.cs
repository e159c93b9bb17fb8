/*
 * Supplies profile data to the profile slide-in. Most accessors read the inventory, profile and
 * friend modules live, while the rank accessors read leaderboards cached by a refresh.
 * FetchRequiredData starts a timeout coroutine and requests a leaderboard refresh. The response
 * stops the timeout, caches the leaderboards or shows an error, fills in empty leaderboards where
 * none are held, and raises model ready. An error popup, whether from a failure or the timeout,
 * returns to the main menu when it is closed.
 */
using UnityEngine;
using BelmeZa;
using System.Collections;
using System.Collections.Generic;

public class ProfileFacebookSlideInModel : BaseModel
{
	private WeeklyLeaderboard mWeeklyLeaderboard;
	private FriendsLeaderboard mFriendLeaderboard;

	IEnumerator mTimeOutRoutine;
	/// <summary>
	/// The timeout is in seconds, because it is passed to WaitForSeconds.
	/// </summary>
	float mTimeOut = 5;

	#region overriden methods
	
	protected override void Destroy()
	{
		// Stops the timeout and unsubscribes in case the model is destroyed before a refresh
		// response arrives.
		if(mTimeOutRoutine != null)
		{
			MonoSingleton<AppManager>.Instance.StopCoroutine(mTimeOutRoutine);
		}
		LeaderboardModule.Instance.OnLeaderboardsRefreshed -= OnLeaderboardsRefreshed;
	}
	
	public override void Initialize()
	{
	}
	
	public override void FetchRequiredData()
	{
		FetchLatestLeaderboardInformation();
	}	

	#endregion

	#region Accessors

	public int UserLevel { get { return InventoryModule.Instance.GetUserLevel(); } }
	public int UserNextLevel { get { return UserLevel + 1; } }
	public string Username { get { return ProfileModule.Instance.UserName; } }

	public int FriendsCount { get { return FriendModule.Instance.FacebookFriendIdList.Count; } }

	public int TotalGamesPlayed { get { return ProfileModule.Instance.UserProfile.MatchesPlayed; } }
	public int TotalGamesWon { get { return ProfileModule.Instance.UserProfile.MatchesWon; } }
	public int TotalGamesLost { get { return ProfileModule.Instance.UserProfile.MatchesLost; } }

	public float ExperienceRatio { get { return InventoryModule.Instance.GetCurrentExperienceRatio(0); } }
	public bool IsLevelUpAvailable { get { return InventoryModule.Instance.GetTotalExperienceAtNextLevel() > 0; } }

	public int AllTimeHighScore { get { return ProfileModule.Instance.UserProfile.AllTimeHighScore; } }

	public int WeeklyHighScore { get { return ProfileModule.Instance.UserProfile.WeeklyHighScore; } }
	public int LastWeekHighScore { get { return ProfileModule.Instance.UserProfile.LastWeekHighScore; } }
	
	/// <summary>
	/// Leaderboard ranks are zero-based and shown one-based: UserRank 0 shows as 1. This reads
	/// mFriendLeaderboard, which is null until OnLeaderboardsRefreshed has run, so it is valid only
	/// after model ready.
	/// </summary>
	public int UserFriendsRank { get { return mFriendLeaderboard.UserRank + 1; } }
	public string CountryName { get { return mWeeklyLeaderboard.Country; } }
	/// <summary>
	/// Gives -1 when the country list is missing or the stored rank is negative. Otherwise the rank
	/// is one-based: a stored rank of 4 gives 5, and -1 gives -1.
	/// </summary>
	public int UserCountryRank { get { return mWeeklyLeaderboard.CountryLeaderboardEntryList != null && mWeeklyLeaderboard.UserCountryRank > -1 ? mWeeklyLeaderboard.UserCountryRank + 1 : -1; } }
	public int TotalCountryPlayers { get { return mWeeklyLeaderboard.CountryLeaderboardEntryList != null ? mWeeklyLeaderboard.countryTotal : -1; } }
	public int UserWorldRank { get { return mWeeklyLeaderboard.WorldLeaderboardEntryList != null && mWeeklyLeaderboard.UserWorldRank > -1 ? mWeeklyLeaderboard.UserWorldRank + 1 : -1; } }
	public int TotalWorldPlayers { get { return mWeeklyLeaderboard.WorldLeaderboardEntryList != null ? mWeeklyLeaderboard.worldTotal : -1; } }

	#endregion

	private void FetchLatestLeaderboardInformation()
	{
		// The coroutine runs on the AppManager singleton, so Destroy and the refresh handler must
		// stop it there.
		mTimeOutRoutine = TimeOutDelay();
		MonoSingleton<AppManager>.Instance.StartCoroutine(mTimeOutRoutine);

		LeaderboardModule.Instance.OnLeaderboardsRefreshed += OnLeaderboardsRefreshed;
		LeaderboardModule.Instance.RefreshLeaderboard();
	}

	private void OnLeaderboardsRefreshed(ELeaderboardErrorCode aErrorCode)
	{
		// Stopping the timeout here keeps the timeout popup from appearing after a response has
		// arrived.
		MonoSingleton<AppManager>.Instance.StopCoroutine(mTimeOutRoutine);

		LeaderboardModule.Instance.OnLeaderboardsRefreshed -= OnLeaderboardsRefreshed;

		if(aErrorCode == ELeaderboardErrorCode.Success)
		{
			mWeeklyLeaderboard = LeaderboardModule.Instance.WeeklyLeaderboard;
			mFriendLeaderboard = LeaderboardModule.Instance.FriendsLeaderboard;
		}
		else
		{
			// On failure, earlier leaderboards held by this model are kept. The checks below give
			// empty ones when none are held.
			DisplayErrorPopup();
		}

		// Empty leaderboards keep the rank accessors from dereferencing null. Model ready is
		// raised on success and on failure alike.
		if(mWeeklyLeaderboard == null)
		{
			mWeeklyLeaderboard = new WeeklyLeaderboard();
		}

		if(mFriendLeaderboard == null)
		{
			mFriendLeaderboard = new FriendsLeaderboard();
		}

		RaiseModelReady();
	}

	private IEnumerator TimeOutDelay()
	{
		yield return new WaitForSeconds(mTimeOut);
		// After mTimeOut seconds without a response this shows the error popup, but the
		// leaderboard subscription stays in place.
		DisplayErrorPopup();
	}

	public void DisplayErrorPopup()
	{
		GenericMessagePopupData popupData = new GenericMessagePopupData();
		popupData.ButtonLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_BTN_OK);
		popupData.MessageLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_LABEL_INTERRUPTMESSAGE7);
		popupData.TitleLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_TITLE_ERROR);
		popupData.PopupClosedCallback = OnErrorPopupClosed;
		
		MonoSingleton<PopupManager>.Instance.ShowPopup(popupData);
	}

	private void OnErrorPopupClosed(EPopupResult aResult)
	{
		// Any result from closing the popup leads to the main menu.
		SlingoScreenManager.Instance.ChangeScreen(EScreens.Game.MainMenuScreen);
	}
}
