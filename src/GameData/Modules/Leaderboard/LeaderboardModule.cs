/*
 * Fetches leaderboard data through ServerComManager, builds WeeklyLeaderboard and
 * FriendsLeaderboard objects from the responses, caches them and reports through three events.
 * RefreshLeaderboard is throttled by a TimeGate created in HandleModuleReady, so that hook must
 * run before any refresh. A refresh has two parts, the weekly board and the friends board. Each
 * part reports to IncreaseReceivedLeaderboards, which raises OnLeaderboardsRefreshed once both are
 * in. Last week's friends board and the rewards list are separate fetches with their own events
 * and no throttling.
 */
using System.Collections.Generic;
using BelmeZa;

public class LeaderboardModule : AbstractModule<LeaderboardModule>
{
    private const int INTERVAL_BETWEEN_REFRESHES = 300000;

    private WeeklyLeaderboard mWeeklyLeaderboard;
    private FriendsLeaderboard mFriendsLeaderboard;
    private FriendsLeaderboard mLastWeekFriendsLeaderboard;
    /// <summary>
    /// Counts how many of the two refresh parts have reported since the current refresh began. It
    /// is reset to 0 only when a gated refresh starts.
    /// </summary>
    private int mReceivedLeaderboardCount;
    /// <summary>
    /// Keeps the first failure seen in the current refresh; later failures do not overwrite it.
    /// </summary>
    private ELeaderboardErrorCode mLeaderboardsRefreshErrorCode;
    private List<InventoryItem> mRewardsList;

    private TimeGate mTimeGate;

    public event System.Action<ELeaderboardErrorCode> OnLeaderboardsRefreshed;
    public event System.Action<ELeaderboardErrorCode> OnLastWeekLeaderboardFetched;
    public event System.Action<ELeaderboardErrorCode> OnLeaderboardRewardsFetched;

    protected override void HandleModuleReady()
    {
        mTimeGate = MonoSingleton<TimeModule>.Instance.CreateTimeGate( INTERVAL_BETWEEN_REFRESHES );
    }

    protected override void HandleTemplateFilesUpdated()
    {
    }

    /// <summary>
    /// Sign-out drops the weekly and friends boards, while the last-week board and the rewards list
    /// keep their values.
    /// </summary>
    protected override void HandleUserSignedOut()
    {
        mWeeklyLeaderboard = null;
        mFriendsLeaderboard = null;

        mTimeGate.Reset();
    }

    public WeeklyLeaderboard WeeklyLeaderboard
    {
        get { return mWeeklyLeaderboard; }
    }

    public FriendsLeaderboard FriendsLeaderboard
    {
        get { return mFriendsLeaderboard; }
    }

    public FriendsLeaderboard LastWeekFriendLeaderboard
    {
        get { return mLastWeekFriendsLeaderboard; }
    }

    public List<InventoryItem> LeaderboardRewards
    {
        get { return mRewardsList; }
    }

    /// <summary>
    /// Starts a two-part refresh when the time gate allows it. Callers learn the outcome only
    /// through OnLeaderboardsRefreshed, which fires at once when the gate is closed.
    /// </summary>
    public void RefreshLeaderboard()
    {
        if( mTimeGate.IsAvailable )
        {
            mLeaderboardsRefreshErrorCode = ELeaderboardErrorCode.Success;
            mReceivedLeaderboardCount = 0;
            GetWeeklyLeaderboardRequest lWeeklyRequest = new GetWeeklyLeaderboardRequest();
            MonoSingleton<ServerComManager>.Instance.Request<GetWeeklyLeaderboardResponse>( lWeeklyRequest, OnGetWeeklyLeaderboardResponse );

            if( Facebook.Unity.FB.IsLoggedIn == true )
            {
                GetFriendsLeaderboardRequest lFriendsLeaderboardRequest = new GetFriendsLeaderboardRequest();

                // The user's own Facebook id is added so that FriendsLeaderboard can find the user
                // among the returned scores.
                lFriendsLeaderboardRequest.FriendsList = MonoSingleton<FriendModule>.Instance.FacebookFriendIdList.Clone();
                lFriendsLeaderboardRequest.FriendsList.Add( MonoSingleton<FacebookModule>.Instance.UserFacebookId );

                MonoSingleton<ServerComManager>.Instance.Request<GetFriendsLeaderboardResponse>( lFriendsLeaderboardRequest, OnGetFriendsLeaderboardResponse );
            }
            else
            {
                //When not logged, the friend leaderboard is considered successfull and empty, or not created
                IncreaseReceivedLeaderboards( ELeaderboardErrorCode.Success );
            }
        }
        else
        {
            if( EnvironmentUtil.IsDebugEnvironment )
            {
                int lCooldownLeft = mTimeGate.RemainingSeconds;
                Logger.Log( ELogCategory.Utils, "Next Leaderboard refresh in " + lCooldownLeft + " seconds.", ELogLevel.Info, false );
            }
            // Listeners get Success without new data and read the cached properties. These still
            // hold the last stored boards, or null if none was stored since start or sign-out.
            RaiseLeaderboardsFetched( ELeaderboardErrorCode.Success );
        }
    }

    private void OnGetWeeklyLeaderboardResponse( GetWeeklyLeaderboardResponse aServerResponse )
    {
        // A transport failure and a non-Success status code both count as a finished part, so the
        // refresh still completes, reporting LeaderboardRequestFailed.
        if( aServerResponse.IsSuccess == false )
        {
            IncreaseReceivedLeaderboards( ELeaderboardErrorCode.LeaderboardRequestFailed );
            return;
        }

        switch( aServerResponse.StatusCode )
        {
            case EResponseStatusCode.Success:
                // The gate is unlocked only here, after a successful weekly response; friends
                // results never touch it.
                mTimeGate.Unlock();

                mWeeklyLeaderboard = new WeeklyLeaderboard( aServerResponse );
                IncreaseReceivedLeaderboards( ELeaderboardErrorCode.Success );

                break;
            default:
                IncreaseReceivedLeaderboards( ELeaderboardErrorCode.LeaderboardRequestFailed );
                break;
        }
    }

    private void OnGetFriendsLeaderboardResponse( GetFriendsLeaderboardResponse aServerResponse )
    {
        if( aServerResponse.IsSuccess == false )
        {
            IncreaseReceivedLeaderboards( ELeaderboardErrorCode.LeaderboardRequestFailed );
            return;
        }

        switch( aServerResponse.StatusCode )
        {
            case EResponseStatusCode.Success:
                mFriendsLeaderboard = new FriendsLeaderboard( aServerResponse );
                IncreaseReceivedLeaderboards( ELeaderboardErrorCode.Success );

                break;
            default:
                IncreaseReceivedLeaderboards( ELeaderboardErrorCode.LeaderboardRequestFailed );
                break;
        }
    }

    /// <summary>
    /// Example: the weekly part fails and then the friends part succeeds. The first call stores
    /// LeaderboardRequestFailed and sets the count to 1. The second call keeps that code and sets
    /// the count to 2, so the event fires with LeaderboardRequestFailed. When Facebook is not
    /// logged in, the Success call from RefreshLeaderboard counts as the friends part.
    /// </summary>
    private void IncreaseReceivedLeaderboards( ELeaderboardErrorCode aErrorCode )
    {
        if( aErrorCode != ELeaderboardErrorCode.Success && mLeaderboardsRefreshErrorCode == ELeaderboardErrorCode.Success )
        {
            mLeaderboardsRefreshErrorCode = aErrorCode;
        }

        ++mReceivedLeaderboardCount;
        // Two is the number of parts per refresh. Because the test is >= and the count resets only
        // on a gated refresh, any further report before the next refresh raises the event again.
        if( mReceivedLeaderboardCount >= 2 )
        {
            RaiseLeaderboardsFetched( mLeaderboardsRefreshErrorCode );
        }
    }

    private void RaiseLeaderboardsFetched( ELeaderboardErrorCode aErrorCode )
    {
        if( OnLeaderboardsRefreshed != null )
        {
            OnLeaderboardsRefreshed( aErrorCode );
        }
    }

    /// <summary>
    /// When Facebook is not logged in, no request is sent and no event is raised. Otherwise the
    /// result arrives through OnLastWeekLeaderboardFetched.
    /// </summary>
    public void GetLastWeekFriendLeaderboard()
    {
        if( Facebook.Unity.FB.IsLoggedIn == true )
        {
            GetFriendsLeaderboardLastWeekRequest lFriendsLeaderboardRequest = new GetFriendsLeaderboardLastWeekRequest();

            lFriendsLeaderboardRequest.FriendsList = MonoSingleton<FriendModule>.Instance.FacebookFriendIdList.Clone();
            lFriendsLeaderboardRequest.FriendsList.Add( MonoSingleton<FacebookModule>.Instance.UserFacebookId );

            MonoSingleton<ServerComManager>.Instance.Request<GetFriendsLeaderboardLastWeekResponse>( lFriendsLeaderboardRequest, OnGetFriendLeaderboardLastWeekResponse );
        }
    }

    private void OnGetFriendLeaderboardLastWeekResponse( GetFriendsLeaderboardLastWeekResponse aServerResponse )
    {
        if( aServerResponse.IsSuccess == false )
        {
            NotifyLastWeekLeaderboardFetched( ELeaderboardErrorCode.LeaderboardRequestFailed );
            return;
        }

        // A null Scores list yields a board whose top list is null and whose UserRank is 0.
        mLastWeekFriendsLeaderboard = new FriendsLeaderboard( aServerResponse.Scores );
        NotifyLastWeekLeaderboardFetched( ELeaderboardErrorCode.Success );
    }

    private void NotifyLastWeekLeaderboardFetched( ELeaderboardErrorCode aErrorCode )
    {
        if( OnLastWeekLeaderboardFetched != null )
        {
            OnLastWeekLeaderboardFetched( aErrorCode );
        }
    }

    /// <summary>
    /// Each call sends a new request, and a successful response replaces mRewardsList.
    /// </summary>
    public void FetchLeaderboardRewards()
    {
        GetLeaderboardRewardRequest lRequest = new GetLeaderboardRewardRequest();
        MonoSingleton<ServerComManager>.Instance.Request<GetLeaderboardRewardResponse>( lRequest, OnLeaderboardRewardsResponse );
    }

    private void OnLeaderboardRewardsResponse( GetLeaderboardRewardResponse aServerResponse )
    {
        if( aServerResponse.IsSuccess == false )
        {
            NotifyLeaderboardRewardFetched( ELeaderboardErrorCode.LeaderboardRequestFailed );
            return;
        }

        mRewardsList = aServerResponse.ItemsList;

        NotifyLeaderboardRewardFetched( ELeaderboardErrorCode.Success );
    }

    private void NotifyLeaderboardRewardFetched( ELeaderboardErrorCode aErrorCode )
    {
        if( OnLeaderboardRewardsFetched != null )
        {
            OnLeaderboardRewardsFetched( aErrorCode );
        }
    }
}
