/*
 * One weekly leaderboard row from the server. WeeklyLeaderboard matches UserId against the
 * signed-in database id and reports this Rank as the user's rank.
 */
using FullSerializer;

public class WeeklyLeaderboardEntry : AbstractServerData
{
    [fsProperty( "userId" )]
    public long UserId;

    [fsProperty( "facebookId" )]
    public string FacebookId;

    [fsProperty( "firstName" )]
    public string FirstName;

    [fsProperty( "lastName" )]
    public string LastName;

    [fsProperty( "experience" )]
    public int Experience;

    [fsProperty( "score" )]
    public int Score;

    [fsProperty( "rank" )]
    public int Rank;
}
