/*
 * Deserialized weekly leaderboard reply, mapped by FullSerializer property names. It holds the
 * world, country and region entry lists, the place names and the totals.
 */
using FullSerializer;
using System.Collections.Generic;

public class GetWeeklyLeaderboardResponse : AbstractResponse
{
    [fsProperty( "worldEntries" )]
    public List<WeeklyLeaderboardEntry> WorldEntries;

    [fsProperty( "countryEntries" )]
    public List<WeeklyLeaderboardEntry> CountryEntries;

    [fsProperty( "regionEntries" )]
    public List<WeeklyLeaderboardEntry> RegionEntries;

    [fsProperty( "countryName" )]
    public string CountryName;

    [fsProperty( "regionName" )]
    public string RegionName;

    /// <summary>
    /// Kept as the raw string; WeeklyLeaderboard copies it without parsing.
    /// </summary>
    [fsProperty( "nextResetDate" )]
    public string nextResetDate;

    [fsProperty( "worldTotal" )]
    public int worldTotal;

    [fsProperty( "countryTotal" )]
    public int countryTotal;

    [fsProperty( "regionTotal" )]
    public int regionTotal;
}
