/*
 * Deserialized reply to the last-week friends leaderboard request, holding the scores list.
 */
using System.Collections.Generic;
using FullSerializer;

public class GetFriendsLeaderboardLastWeekResponse : AbstractResponse
{
    [fsProperty( "scores" )]
    public List<FriendLeaderboardEntry> Scores;
}
