/*
 * Request body for last week's friends leaderboard, posted with the friends list under
 * "friendsList". The constructor fixes the endpoint and the response type.
 */
using System.Collections.Generic;
using FullSerializer;

public class GetFriendsLeaderboardLastWeekRequest : AbstractPostRequest
{
    [fsProperty( "friendsList" )]
    public List<string> FriendsList;

    public GetFriendsLeaderboardLastWeekRequest()
    {
        mResourceURL = EResourceURL.LeaderboardFriendsLastWeek;
        mResponseType = typeof( GetFriendsLeaderboardLastWeekResponse );
    }
}
