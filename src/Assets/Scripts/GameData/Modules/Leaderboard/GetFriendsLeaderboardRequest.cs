/*
 * Request body for the current friends leaderboard. The constructor fixes the endpoint and
 * response type, and callers fill FriendsList.
 */
using System.Collections.Generic;
using FullSerializer;

public class GetFriendsLeaderboardRequest : AbstractPostRequest
{
    [fsProperty( "friendsList" )]
    public List<string> FriendsList;

    public GetFriendsLeaderboardRequest()
    {
        mResourceURL = EResourceURL.LeaderboardFriends;
        mResponseType = typeof( GetFriendsLeaderboardResponse );
    }
}
