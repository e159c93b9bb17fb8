/// <summary>
/// GET request for the weekly leaderboard, bound to its endpoint and response type.
/// </summary>
public class GetWeeklyLeaderboardRequest : AbstractGetRequest
{
    public GetWeeklyLeaderboardRequest()
    {
        mResourceURL = EResourceURL.LeaderboardWeekly;
        mResponseType = typeof( GetWeeklyLeaderboardResponse );
    }
}
