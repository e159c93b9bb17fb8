/*
 * Loads leaderboard data for the leaderboard screens with a five second timeout. FetchRequiredData
 * starts the timeout on AppManager, subscribes OnLeaderboardsFetched to LeaderboardModule and asks
 * the module to refresh. That callback stops the timeout, takes the module's leaderboards on
 * success and fills in placeholders. It then either finishes loading or, for the friend variant,
 * first requests user data for the top friend entries. RefreshLeaderboards repeats the refresh
 * later and raises a model update instead; if the timeout fires or the friend request fails, an
 * error popup appears and closing it returns to the main menu.
 */
using System.Collections;
using System.Collections.Generic;

public class LeaderboardModel : BaseModel 
{
    /// <summary>
    /// Set once by the constructor; true adds the friend user data request before loading counts as
    /// finished.
    /// </summary>
    private bool mIsFriendLeaderboard;
    private WeeklyLeaderboard mWeeklyLeaderboard;
    private FriendsLeaderboard mFriendsLeaderboard;
    private List< FriendData > mFriendDataList;

    /// <summary>
    /// Last result code from the module, stored even when it reports a failure.
    /// </summary>
    private ELeaderboardErrorCode mLeaderboardLoadStatus;

    /// <summary>
    /// The running timeout coroutine, kept so every completion path and Destroy stop the same
    /// instance on AppManager.
    /// </summary>
    private IEnumerator mTimeOutRoutine;
    private float mTimeOut = 5.0f;

    public LeaderboardModel(bool aIsFriendLeaderboard)
    {
        mIsFriendLeaderboard = aIsFriendLeaderboard;
    }

    /// <summary>
    /// Stops a pending timeout and removes both handlers, which covers a fetch or refresh still
    /// waiting on the module.
    /// </summary>
    protected override void Destroy()
    {
        if (mTimeOutRoutine != null)
        {
            BelmeZa.MonoSingleton<AppManager>.Instance.StopCoroutine(mTimeOutRoutine);
        }
        BelmeZa.MonoSingleton<LeaderboardModule>.Instance.OnLeaderboardsRefreshed -= OnLeaderboardsFetched;
        BelmeZa.MonoSingleton<LeaderboardModule>.Instance.OnLeaderboardsRefreshed -= OnLeaderboardsRefreshed;
        mWeeklyLeaderboard = null;
        mFriendsLeaderboard = null;
    }

    public override void FetchRequiredData()
    {
        // The timeout starts before subscribing, so mTimeOutRoutine is already set when the
        // callback stops it.
        mTimeOutRoutine = TimeOutDelay();
        BelmeZa.MonoSingleton<AppManager>.Instance.StartCoroutine(mTimeOutRoutine);

        BelmeZa.MonoSingleton<LeaderboardModule>.Instance.OnLeaderboardsRefreshed += OnLeaderboardsFetched;
        BelmeZa.MonoSingleton<LeaderboardModule>.Instance.RefreshLeaderboard();
    }

    private void OnLeaderboardsFetched(ELeaderboardErrorCode aErrorCode)
    {
        // Unsubscribing first makes this handler fire once, so a later RefreshLeaderboards result
        // is not treated as the initial load.
        BelmeZa.MonoSingleton<LeaderboardModule>.Instance.OnLeaderboardsRefreshed -= OnLeaderboardsFetched;
        BelmeZa.MonoSingleton<AppManager>.Instance.StopCoroutine(mTimeOutRoutine);

        mLeaderboardLoadStatus = aErrorCode;

        // On failure the fields keep what they held before, which on the first load is null.
        if (aErrorCode == ELeaderboardErrorCode.Success)
        {
            mWeeklyLeaderboard = BelmeZa.MonoSingleton<LeaderboardModule>.Instance.WeeklyLeaderboard;
            mFriendsLeaderboard = BelmeZa.MonoSingleton<LeaderboardModule>.Instance.FriendsLeaderboard;
        }

        // With these placeholders, consumers see non-null leaderboards after either callback, even
        // when the fetch failed.
        if (mWeeklyLeaderboard == null)
        {
            // Create a placeholder leaderboard object if none can be fetched
            mWeeklyLeaderboard = new WeeklyLeaderboard();
        }
        if (mFriendsLeaderboard == null)
        {
            // Create a placeholder leaderboard object if none can be fetched
            mFriendsLeaderboard = new FriendsLeaderboard();
        }

        if (mIsFriendLeaderboard)
        {
            // Fetch the latest user data of all users in the leaderboard
            List<FriendLeaderboardEntry> list = mFriendsLeaderboard.FriendLeaderboardTopList;

            int count = list.Count;

            GetUserFriendsRequest request = new GetUserFriendsRequest();
            request.FacebookIdList = new List<string>();

            // 7 user data needed to populate leaderboard
            for (int i = 0; i < 7; ++i)
            {
                if (i < count)
                {
                    FriendLeaderboardEntry leaderboardEntry = list[i];
                    request.FacebookIdList.Add(leaderboardEntry.FacebookId);
                }
            }

            // Loading is reported finished only when this response succeeds; the timeout was
            // already stopped, so a slow response shows no popup.
            BelmeZa.MonoSingleton<ServerComManager>.Instance.Request<GetUserFriendsResponse>(request, OnFacebookXPInformationReceived);
        }
        else
        {
            // If it is world leaderboard, all data is already available. Proceed with model finished loading.
            OnRequiredDataFetched();
        }
    }

    private void OnFacebookXPInformationReceived(GetUserFriendsResponse aResult)
    {
        // A failed response shows the same error popup as the timeout.
        if (aResult.IsSuccess)
        {
            mFriendDataList = aResult.FriendsList;
            OnRequiredDataFetched();
        }
        else
        {
            GenericMessagePopupData popupContent = new GenericMessagePopupData();
            popupContent.ButtonLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_BTN_OK);
            popupContent.MessageLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_LABEL_INTERRUPTMESSAGE7);
            popupContent.TitleLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_TITLE_ERROR);
            popupContent.PopupClosedCallback = OnErrorPopupClosed;

            BelmeZa.MonoSingleton<PopupManager>.Instance.ShowPopup(popupContent);
        }
    }

    /// <summary>
    /// Restarts the timeout from zero, stopping a running one first so only one timer is active.
    /// </summary>
    public void RefreshLeaderboards()
    {
        if (mTimeOutRoutine != null)
        {
            BelmeZa.MonoSingleton<AppManager>.Instance.StopCoroutine(mTimeOutRoutine);
        }
        mTimeOutRoutine = TimeOutDelay();
        BelmeZa.MonoSingleton<AppManager>.Instance.StartCoroutine(mTimeOutRoutine);

        BelmeZa.MonoSingleton<LeaderboardModule>.Instance.OnLeaderboardsRefreshed += OnLeaderboardsRefreshed;
        BelmeZa.MonoSingleton<LeaderboardModule>.Instance.RefreshLeaderboard();
    }

    private void OnLeaderboardsRefreshed(ELeaderboardErrorCode aErrorCode)
    {
        BelmeZa.MonoSingleton<AppManager>.Instance.StopCoroutine(mTimeOutRoutine);
        
        BelmeZa.MonoSingleton<LeaderboardModule>.Instance.OnLeaderboardsRefreshed -= OnLeaderboardsRefreshed;

        if (aErrorCode == ELeaderboardErrorCode.Success)
        {
            mWeeklyLeaderboard = BelmeZa.MonoSingleton<LeaderboardModule>.Instance.WeeklyLeaderboard;
            mFriendsLeaderboard = BelmeZa.MonoSingleton<LeaderboardModule>.Instance.FriendsLeaderboard;
        }

        if (mWeeklyLeaderboard == null)
        {
            // Create a placeholder leaderboard object if none can be fetched
            mWeeklyLeaderboard = new WeeklyLeaderboard();
        }
        if (mFriendsLeaderboard == null)
        {
            // Create a placeholder leaderboard object if none can be fetched
            mFriendsLeaderboard = new FriendsLeaderboard();
        }

        mLeaderboardLoadStatus = aErrorCode;

        // Unlike the first load, a refresh notifies listeners through RaiseModelUpdated and
        // neither calls OnRequiredDataFetched nor requests friend data again.
        RaiseModelUpdated();
    }

    /// <summary>
    /// The popup appears only if nothing stops this coroutine within mTimeOut seconds.
    /// </summary>
    private IEnumerator TimeOutDelay()
    {
        yield return new UnityEngine.WaitForSeconds(mTimeOut);

        GenericMessagePopupData popupContent = new GenericMessagePopupData();
        popupContent.ButtonLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_BTN_OK);
        popupContent.MessageLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_LABEL_INTERRUPTMESSAGE7);
        popupContent.TitleLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_TITLE_ERROR);
        popupContent.PopupClosedCallback = OnErrorPopupClosed;

        BelmeZa.MonoSingleton<PopupManager>.Instance.ShowPopup(popupContent);
    }

    /// <summary>
    /// Closing the error popup in any way sends the player to the main menu.
    /// </summary>
    private void OnErrorPopupClosed(EPopupResult aResult)
    {
        SlingoScreenManager.Instance.ChangeScreen(EScreens.Game.MainMenuScreen);
    }

    public WeeklyLeaderboard WeeklyLeaderboard
    {
        get { return mWeeklyLeaderboard; }
    }

    public FriendsLeaderboard FriendsLeaderboard
    {
        get { return mFriendsLeaderboard; }
    }

    /// <summary>
    /// Null until a successful friend data response, and it stays null for the non-friend variant.
    /// </summary>
    public List<FriendData> FriendDataList
    {
        get { return mFriendDataList; }
    }

    public ELeaderboardErrorCode LeaderboardLoadStatus
    {
        get { return mLeaderboardLoadStatus; }
    }
}
