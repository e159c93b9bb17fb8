/*
 * One friend's score, keyed by Facebook id; Rank is filled in by FriendsLeaderboard.
 */
using FullSerializer;

public class FriendLeaderboardEntry : AbstractServerData
{
    [fsProperty( "facebookId" )]
    public string FacebookId;

    [fsProperty( "score" )]
    public int Score;

    public int Rank;
}
