/// <summary>
/// POST request for leaderboard rewards with no body fields, bound to its endpoint and response
/// type.
/// </summary>
public class GetLeaderboardRewardRequest : AbstractPostRequest
{
    public GetLeaderboardRewardRequest()
    {
        mResourceURL = EResourceURL.LeaderboardReward;
        mResponseType = typeof( GetLeaderboardRewardResponse );
    }
}
