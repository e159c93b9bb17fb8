/*
 * Loads and keeps the main menu's data: a pending-action queue, three challenge lists and the
 * leaderboard figures. On the first fetch it queues server actions (resend an unsent challenge,
 * finish an incomplete one, report consumed power-ups, fetch the profile, refresh leaderboards)
 * and runs them one at a time. Each action subscribes to a module event, makes the call and
 * unsubscribes in its handler; success pops the queue head and starts the next, failure ends the
 * chain with content marked inaccessible. When the queue empties, user challenges are fetched and
 * sorted into received, sent and completed lists. A coroutine polls every 10 seconds and refetches
 * challenges when a notification flag is set or the earliest received challenge has expired.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class MainMenuModel : BaseModel
{
    /// <summary>
    /// Raised with the server response after each daily reward claim, failures included, once any
    /// error popup has been requested.
    /// </summary>
    public event System.Action<EProfileErrorCode> OnDailyRewardResult; 

    /// <summary>
    /// Challenges with a timeout date that the user did not send, earliest timeout first; filled
    /// only by ParseChallengeEntryList.
    /// </summary>
    private List<ChallengeEntry> mReceivedChallengeList;
    private List<ChallengeEntry> mSentChallengeList;
    /// <summary>
    /// Challenges whose timeout date is the null date, whoever sent them, most recently completed
    /// first.
    /// </summary>
    private List<ChallengeEntry> mCompleteChallengeList;
    /// <summary>
    /// Queue of pending actions; the head is the running action and is removed only when it
    /// succeeds, so a retry reruns it.
    /// </summary>
    private List<Action> mActionToCompleteList;
    /// <summary>
    /// True until the first OnAllActionsCompleted, which sends that first result to
    /// OnRequiredDataFetched instead of RaiseModelUpdated.
    /// </summary>
    private bool mIsInitialUpdate;
    /// <summary>
    /// Result of the latest action chain or challenge fetch; it becomes false after any failed
    /// step.
    /// </summary>
    private bool mIsContentAccessible;
    /// <summary>
    /// Handle of the polling coroutine, kept so Destroy can stop it on AppManager.
    /// </summary>
    private Coroutine mCoroutine;
    /// <summary>
    /// Both leaderboard references are set only after a successful refresh and are null until then.
    /// </summary>
    private WeeklyLeaderboard mWeeklyLeaderboard;
    private FriendsLeaderboard mFriendLeaderboard;

    /// <summary>
    /// Null checks let Destroy run before Initialize has created the lists.
    /// </summary>
    protected override void Destroy()
    {
        if (mReceivedChallengeList != null)
        {
            mReceivedChallengeList.Clear();
        }

        if (mSentChallengeList != null)
        {
            mSentChallengeList.Clear();
        }

        if (mCompleteChallengeList != null)
        {
            mCompleteChallengeList.Clear();
        }

        if(mActionToCompleteList != null)
        {
            mActionToCompleteList.Clear();
        }

		// The coroutine runs on AppManager, so it is stopped only while AppManager still reports
		// an instance.
		if (mCoroutine != null && AppManager.IsInstantiated)
        {
			AppManager.Instance.StopCoroutine(mCoroutine);
        }
    }

    public override void Initialize()
    {
        mReceivedChallengeList = new List<ChallengeEntry>();
        mSentChallengeList = new List<ChallengeEntry>();
        mCompleteChallengeList = new List<ChallengeEntry>();
        mActionToCompleteList = new List<Action>();
        mIsInitialUpdate = true;
        mIsContentAccessible = true;
        // Starts polling at once; its first check comes 10 seconds later, reading the lists
        // created above.
        mCoroutine = AppManager.Instance.StartCoroutine(CheckMainMenuEntriesUpdate());
    }

    /// <summary>
    /// Builds the queue and starts its head; each action's callback drives the rest, and the chain
    /// ends in UpdateMainMenuEntries(true).
    /// </summary>
    public override void FetchRequiredData()
    {
        CreatePendingActionList();

        ExecuteNextPendingAction();
    }

    public void RetryPendingActions()
    {
        // Relaunch the pending action process upon tapping the popup retry button
        // Do not clear cached challenge from popup
        ExecuteNextPendingAction();
    }

    public void UpdateChallengeEntries(bool aIsServerRefresh = true)
    {
        UpdateMainMenuEntries(aIsServerRefresh);
    }

    public List<ChallengeEntry> ReceivedChallengeList
    {
        get { return mReceivedChallengeList; }
    }

    public List<ChallengeEntry> SentChallengeList
    {
        get { return mSentChallengeList; }
    }

    public List<ChallengeEntry> CompleteChallengeList
    {
        get { return mCompleteChallengeList; }
    }

    public bool IsContentAccessible
    {
        get { return mIsContentAccessible; }
    }

    /// <summary>
    /// Reads FirstPlayer from the user profile that the queued profile fetch loads.
    /// </summary>
    public WeeklyLeaderboardEntry WinnerEntry
    {
        get
        {
            var userProfile = ProfileModule.Instance.UserProfile;
            return userProfile.FirstPlayer;
        }
    }

    /// <summary>
    /// All three lists are emptied first, so during a server refresh they stay empty until the
    /// callback parses the new data. Without a server refresh, ChallengeModule's cached list is
    /// reparsed and listeners are notified directly, leaving mIsContentAccessible and the
    /// initial-update flag untouched.
    /// </summary>
    private void UpdateMainMenuEntries(bool aIsServerRefresh)
    {
        mReceivedChallengeList.Clear();
        mSentChallengeList.Clear();
        mCompleteChallengeList.Clear();

        Logger.Log(ELogCategory.UI,"EMAN :: UpdateMainMenuEntries() aIsServerRefresh: " + aIsServerRefresh.ToString(),ELogLevel.Info);
        if( aIsServerRefresh )
        {
            // Subscribes before fetching so the response is caught; the handler unsubscribes
            // itself.
            ChallengeModule.Instance.OnUserChallengesFetched += OnUserChallengesFetched;
			ChallengeModule.Instance.FetchUserChallenges();
        }
        else
        {
            ParseChallengeEntryList();
            RaiseModelUpdated();
        }
    }

    /// <summary>
    /// Goes through OnAllActionsCompleted, so the fetch that ends the first action chain is what
    /// reports the required data as fetched.
    /// </summary>
    private void OnUserChallengesFetched(EChallengeErrorCode aErrorCode)
    {
        ChallengeModule.Instance.OnUserChallengesFetched -= OnUserChallengesFetched;

        if (aErrorCode == EChallengeErrorCode.Success)
        {
            ParseChallengeEntryList();
            OnAllActionsCompleted(true);
        }
        else
        {
            OnAllActionsCompleted(false);
        }
    }

    /// <summary>
    /// Adds to the lists without clearing them, relying on callers to clear first. An entry with a
    /// null timeout date counts as complete even if the user sent it. Otherwise a sent entry goes
    /// to the sent list and any other to received; for example, a timed entry whose sender is the
    /// user lands in the sent list.
    /// </summary>
    private void ParseChallengeEntryList()
    {
        long myUserId = AuthenticationModule.Instance.UserDatabaseId;
        var compositeList = ChallengeModule.Instance.ChallengeEntryList;
        int count = compositeList.Count;

        for (int index = 0; index < count; ++index)
        {
            var currentEntry = compositeList[index];
            bool isSender = currentEntry.IsUserSender(myUserId);
            if (currentEntry.TimeoutDate.IsNullDate())
            {
                mCompleteChallengeList.Add(currentEntry);    
            }
            else if (isSender)
            {
                mSentChallengeList.Add(currentEntry);
            }
            else
            {
                mReceivedChallengeList.Add(currentEntry);
            }
        }

        mSentChallengeList.Sort(SortByTimeRemaining);
        mReceivedChallengeList.Sort(SortByTimeRemaining);
        mCompleteChallengeList.Sort(SortByCompletionDate);
    }

    /// <summary>
    /// Ascending timeout order puts the next challenge to expire at index 0, the only entry the
    /// poll checks.
    /// </summary>
    private int SortByTimeRemaining(ChallengeEntry aEntryA, ChallengeEntry aEntryB)
    {
        return aEntryA.TimeoutDate.CompareTo(aEntryB.TimeoutDate);
    }

    /// <summary>
    /// Negating reverses the order: if A completed after B, CompareTo is positive, the result is
    /// negative, and A sorts first.
    /// </summary>
    private int SortByCompletionDate(ChallengeEntry aEntryA, ChallengeEntry aEntryB)
    {
        return -1 * aEntryA.CompletionDate.CompareTo(aEntryB.CompletionDate);
    }

    /// <summary>
    /// Records success or failure, then notifies exactly one way: OnRequiredDataFetched the first
    /// time, RaiseModelUpdated afterwards.
    /// </summary>
    private void OnAllActionsCompleted(bool aIsSuccess)
    {
        mIsContentAccessible = aIsSuccess;

        if (mIsInitialUpdate)
        {
            mIsInitialUpdate = false;
            OnRequiredDataFetched();
        }
        else
        {
            RaiseModelUpdated();
        }
    }

    /// <summary>
    /// Subscribes before the claim; the handler unsubscribes, asks for a generic error popup on
    /// failure, then forwards the code.
    /// </summary>
    public void ClaimDailyReward()
    {
		ProfileModule.Instance.OnDailyRewardClaimed += OnDailyRewardClaimed;
		ProfileModule.Instance.ClaimDailyReward();
    }

    void OnDailyRewardClaimed (EProfileErrorCode aResponse, List<InventoryItem> serverRewards)
    {
        ProfileModule.Instance.OnDailyRewardClaimed -= OnDailyRewardClaimed;
		if (aResponse == EProfileErrorCode.Success)
		{
			// No result popup is shown on success
		}
		else
		{
            PopupManager.Instance.DisplayGenericError();
		}
        OnDailyRewardResult(aResponse);
    }

    /// <summary>
    /// Builds a generic message popup from the claim-reward title and label localization ids and
    /// hands it to PopupManager.
    /// </summary>
    private void ShowDailyRewardErrorPopup()
    {
        var errorPopupData = new GenericMessagePopupData();
        errorPopupData.TitleLocalizationId = EPopupStringId.GetLocalizationId(EMainmenuStringId.MAINMENU_ERROR_CLAIM_REWARD_TITLE);
        errorPopupData.MessageLocalizationId = EPopupStringId.GetLocalizationId(EMainmenuStringId.MAINMENU_ERROR_CLAIM_REWARD_LABEL);
        PopupManager.Instance.ShowPopup(errorPopupData);
    }

    /// <summary>
    /// Unlike NextResetDate, these getters read mWeeklyLeaderboard or mFriendLeaderboard without a
    /// null check, so they rely on FetchLeaderboards having succeeded.
    /// </summary>
    public string CountryName
    {
        get { return mWeeklyLeaderboard.Country; }
    }

    public string RegionName
    {
        get { return mWeeklyLeaderboard.Region; }
    }

    public int UserFriendsRank
    {
        get { return mFriendLeaderboard.UserRank; }
    }

    /// <summary>
    /// Reads last week's friend leaderboard straight from LeaderboardModule instead of a stored
    /// reference.
    /// </summary>
    public int UserFriendsLastWeekRank
    {
        get { return LeaderboardModule.Instance.LastWeekFriendLeaderboard.UserRank; }
    }

    public int UserWorldRank
    {
        get
        {
			// Converts the zero-based stored rank to a one-based one, or -1 when the list is
			// missing or the user is unranked: stored 0 gives 1, stored -1 gives -1.
			return mWeeklyLeaderboard.WorldLeaderboardEntryList != null && mWeeklyLeaderboard.UserWorldRank > -1 ? mWeeklyLeaderboard.UserWorldRank + 1 : -1;
        }
    }

    public int UserCountryRank
    {
        get
        {
            return mWeeklyLeaderboard.CountryLeaderboardEntryList != null && mWeeklyLeaderboard.UserCountryRank > -1 ? mWeeklyLeaderboard.UserCountryRank + 1 : -1;
        }
    }

    public int UserRegionRank
    {
        get
        {
            return mWeeklyLeaderboard.RegionLeaderboardEntryList != null && mWeeklyLeaderboard.UserRegionRank > -1 ? mWeeklyLeaderboard.UserRegionRank + 1 : -1;
        }
    }

    /// <summary>
    /// Counts Facebook friend ids in FriendModule, not friend leaderboard entries.
    /// </summary>
    public int TotalFriendsPlayers
    {
        get { return FriendModule.Instance.FacebookFriendIdList.Count; }
    }

    /// <summary>
    /// The totals return -1 when the matching entry list is absent, the same sentinel used by the
    /// rank getters.
    /// </summary>
    public int TotalWorldPlayers
    {
        get { return mWeeklyLeaderboard.WorldLeaderboardEntryList != null ? mWeeklyLeaderboard.worldTotal : -1; }
    }

    public int TotalCountryPlayers
    {
        get { return mWeeklyLeaderboard.CountryLeaderboardEntryList != null ? mWeeklyLeaderboard.countryTotal : -1; }
    }

    public int TotalRegionPlayers
    {
        get { return mWeeklyLeaderboard.RegionLeaderboardEntryList != null ? mWeeklyLeaderboard.regionTotal : -1; }
    }

    /// <summary>
    /// Returns an empty string until a leaderboard refresh has succeeded.
    /// </summary>
    public string NextResetDate
    {
        get
        {
            string resetDateString = string.Empty;
            if (mWeeklyLeaderboard != null)
            {
                resetDateString = mWeeklyLeaderboard.NextResetDate;                
            }

            return resetDateString;
        }
    }

    /// <summary>
    /// Queue order is fixed: send, complete, power-ups, profile, leaderboards. The first two are
    /// queued only when the local save flags them; the last three are always added.
    /// </summary>
    private void CreatePendingActionList()
    {
        LocalChallengeData localChallengeData = LocalSaveManager.Instance.ChallengeData;

        if (localChallengeData.IsUnsentChallenge)
        {
            mActionToCompleteList.Add(SendUnsentChallenge);
        }

        if (localChallengeData.IsIncompleteChallenge)
        {
            mActionToCompleteList.Add(CompleteChallenge);
        }

        mActionToCompleteList.Add(ConsumePendingPowerUps);

        mActionToCompleteList.Add(FetchUserProfile);
        mActionToCompleteList.Add(FetchLeaderboards);
    }

    /// <summary>
    /// Invokes the head without removing it; an empty queue means every action succeeded and starts
    /// the server challenge fetch.
    /// </summary>
    private void ExecuteNextPendingAction()
    {
        if (mActionToCompleteList.Count == 0)
        {
            UpdateMainMenuEntries(true);
        }
        else
        {
            Action action = mActionToCompleteList[0];
            action.Invoke();
        }
    }

    /// <summary>
    /// Removes the finished head, guarding an empty queue, then starts the next action.
    /// </summary>
    private void CompletePendingAction()
    {
        if(mActionToCompleteList.Count > 0)
        {
            mActionToCompleteList.RemoveAt(0);
        }

        ExecuteNextPendingAction();
    }

    /// <summary>
    /// Ends the chain with the failed action still at the head, so RetryPendingActions resumes from
    /// it.
    /// </summary>
    private void FailPendingAction()
    {
        OnAllActionsCompleted(false);
    }

    private void CancelChallenge()
    {
        ChallengeModule.Instance.OnChallengeCanceled += OnChallengeCanceled;

        ChallengeModule.Instance.CancelChallenge();
    }

    /// <summary>
    /// On success the saved cancel data is cleared and saved before advancing; on failure the chain
    /// stops.
    /// </summary>
    private void OnChallengeCanceled(EChallengeErrorCode aErrorCode)
    {
        ChallengeModule.Instance.OnChallengeCanceled -= OnChallengeCanceled;

        if( aErrorCode == EChallengeErrorCode.Success)
        {
            LocalSaveManager.Instance.ChallengeData.ClearChallengeToCancel();
            LocalSaveManager.Instance.ChallengeData.Save();

            CompletePendingAction();
        }
        else
        {
            FailPendingAction();
        }
    }


    private void ForfeitChallenge()
    {
        LocalChallengeData localChallengeData = LocalSaveManager.Instance.ChallengeData;

        ChallengeModule.Instance.OnChallengeForfeited += OnChallengeForfeited;

        ChallengeModule.Instance.ForfeitChallenge(localChallengeData.ChallengeToForfeitId);
    }

    /// <summary>
    /// On success clears the saved data with ClearChallengeToCancel, saves and advances; on failure
    /// the chain stops.
    /// </summary>
    private void OnChallengeForfeited(EChallengeErrorCode aErrorCode)
    {
        ChallengeModule.Instance.OnChallengeForfeited -= OnChallengeForfeited;

        if (aErrorCode == EChallengeErrorCode.Success)
        {
            LocalSaveManager.Instance.ChallengeData.ClearChallengeToCancel();
            LocalSaveManager.Instance.ChallengeData.Save();

            CompletePendingAction();
        }
        else
        {
            FailPendingAction();
        }
    }

    /// <summary>
    /// Rebuilds the challenge from the local save: an opponent with an empty name and level 1, the
    /// saved seed and the saved score.
    /// </summary>
    private void SendUnsentChallenge()
    {
        ChallengeModule.Instance.OnChallengeSent += OnChallengeSent;

        LocalChallengeData localChallengeData = LocalSaveManager.Instance.ChallengeData;

        UnsentChallenge unsentChallenge = localChallengeData.UnsentChallenge;

        HumanOpponent opponent = new HumanOpponent(string.Empty, unsentChallenge.FacebookId, unsentChallenge.OpponentId);
        opponent.SetLevel(1);

        AbstractChallenge challenge = null;

        // No Facebook id means a random opponent, so a RandomChallenge is built; otherwise a
        // FriendChallenge.
        if (string.IsNullOrEmpty(unsentChallenge.FacebookId))
        {
            challenge = new RandomChallenge(AuthenticationModule.Instance.UserDatabaseId, unsentChallenge.Seed);
        }
        else
        {
            challenge = new FriendChallenge(AuthenticationModule.Instance.UserDatabaseId, unsentChallenge.Seed);
        }
        challenge.AddOpponent(opponent, 0);
        challenge.UpdateUserScore(unsentChallenge.Score);

        ChallengeModule.Instance.SendChallenge(challenge);
    }

    /// <summary>
    /// Saved data is cleared only on success, but the queue advances either way, so a failed send
    /// does not block later actions.
    /// </summary>
    private void OnChallengeSent(EChallengeErrorCode aErrorCode)
    {
        ChallengeModule.Instance.OnChallengeSent -= OnChallengeSent;

        if (aErrorCode == EChallengeErrorCode.Success)
        {
            LocalSaveManager.Instance.ChallengeData.ClearUnsentChallenge();
            LocalSaveManager.Instance.ChallengeData.Save();
        }

        CompletePendingAction();
    }

    private void CompleteChallenge()
    {
        LocalChallengeData localChallengeData = LocalSaveManager.Instance.ChallengeData;

        IncompleteChallenge incompleteChallenge = localChallengeData.IncompleteChallenge;

        ChallengeModule.Instance.OnChallengeComplete += OnChallengeComplete;

        ChallengeModule.Instance.CompleteChallenge(incompleteChallenge.ChallengeId, incompleteChallenge.Score);
    }

    /// <summary>
    /// Like a send, a failed completion keeps its saved data and still advances; the returned item
    /// list is not read here.
    /// </summary>
    private void OnChallengeComplete(EChallengeErrorCode aErrorCode, List<InventoryItem> aInventoryItemList)
    {
        ChallengeModule.Instance.OnChallengeComplete -= OnChallengeComplete;

        if (aErrorCode == EChallengeErrorCode.Success)
        {
            LocalChallengeData localChallengeData = LocalSaveManager.Instance.ChallengeData;
 
            localChallengeData.ClearIncompleteChallenge();
            localChallengeData.Save();
        }

        CompletePendingAction();
    }

    /// <summary>
    /// When nothing is recorded as consumed, the server call is skipped and the queue advances at
    /// once.
    /// </summary>
    private void ConsumePendingPowerUps()
    {
        LocalChallengeData localChallengeData = LocalSaveManager.Instance.ChallengeData;

        List<InventoryItem> pendingConsumption = localChallengeData.ConsumedPowerUps.ToInventoryItemList();

        if (pendingConsumption.Count == 0)
        {
            CompletePendingAction();
        }
        else
        {
            InventoryModule.Instance.OnPowerUpConsumed += OnPowerUpConsumed;
            InventoryModule.Instance.ConsumePowerUp(pendingConsumption);
        }
    }

    /// <summary>
    /// Only PowerUpNotConsumed stops the chain; any other code clears the saved consumption, saves
    /// and advances.
    /// </summary>
    private void OnPowerUpConsumed(EInventoryErrorCode aErrorCode)
    {
        InventoryModule.Instance.OnPowerUpConsumed -= OnPowerUpConsumed;

        if (aErrorCode == EInventoryErrorCode.PowerUpNotConsumed)
        {
            FailPendingAction();
        }
        else
        {
            LocalChallengeData localChallengeData = LocalSaveManager.Instance.ChallengeData;
            localChallengeData.ConsumedPowerUps.Clear();
            localChallengeData.Save();

            CompletePendingAction();
        }
    }

    private void FetchUserProfile()
    {
		ProfileModule.Instance.OnUserProfileFetched += OnUserProfileFetched;

		ProfileModule.Instance.FetchUserProfile();
    }

    private void OnUserProfileFetched(EProfileErrorCode aErrorCode)
    {
		ProfileModule.Instance.OnUserProfileFetched -= OnUserProfileFetched;

        if (aErrorCode == EProfileErrorCode.Success)
        {
            CompletePendingAction();
        }
        else
        {
            FailPendingAction();
        }
    }

    private void FetchLeaderboards()
    {
        LeaderboardModule.Instance.OnLeaderboardsRefreshed += OnLeaderboardsRefreshed;

        LeaderboardModule.Instance.RefreshLeaderboard();
    }

    /// <summary>
    /// Keeps references to the refreshed friend and weekly leaderboards for the rank and total
    /// getters.
    /// </summary>
    private void OnLeaderboardsRefreshed(ELeaderboardErrorCode aErrorCode)
    {
        LeaderboardModule.Instance.OnLeaderboardsRefreshed -= OnLeaderboardsRefreshed;

        if (aErrorCode == ELeaderboardErrorCode.Success)
        {
            LeaderboardModule leaderboardModule = LeaderboardModule.Instance;
            mFriendLeaderboard = leaderboardModule.FriendsLeaderboard;
            mWeeklyLeaderboard = leaderboardModule.WeeklyLeaderboard;

            CompletePendingAction();
        }
        else
        {
            FailPendingAction();
        }
    }

    /// <summary>
    /// Loops until stopped by Destroy; the notification flags are read here but not reset.
    /// </summary>
    private IEnumerator CheckMainMenuEntriesUpdate()
    {
        while (true)
        {
            yield return new WaitForSeconds(10.0f);
            bool challengeFromNotification = NotificationModule.Instance.m_OpenFromChallengeReceiveNotification;
            bool unreadChallengeResult = NotificationModule.Instance.m_OpenFromResultReadyNotification;
            bool needsUpdate = challengeFromNotification || unreadChallengeResult;
            var receivedChallenges = ReceivedChallengeList;

            // Only index 0 is checked because the received list is sorted by earliest timeout; an
            // entry past server time means at least one has expired.
            bool isExpiredChallengeEntry = receivedChallenges.Count > 0 && receivedChallenges[0].TimeoutDate < TimeModule.Instance.ServerTime;
            if (isExpiredChallengeEntry || needsUpdate)
            {
                // Entries need to update
                UpdateMainMenuEntries(true);
            }
        }
    }
}
