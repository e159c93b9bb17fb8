/*
 * Deserialized friends leaderboard reply; FriendsLeaderboard later sorts Scores in place.
 */
using FullSerializer;
using System.Collections.Generic;

public class GetFriendsLeaderboardResponse : AbstractResponse
{
    [fsProperty( "scores" )]
    public List<FriendLeaderboardEntry> Scores;
}
