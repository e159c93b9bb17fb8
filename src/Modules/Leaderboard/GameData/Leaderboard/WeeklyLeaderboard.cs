/*
 * Builds a weekly view from a server response by copying the three entry lists, place names, reset
 * date and totals. Each non-null list is sorted in place by descending score. The signed-in user
 * is then looked up by AuthenticationModule's database id, and the Rank the server put on that
 * entry is read. Ranks therefore come from that field, not from list position.
 */
using System.Collections.Generic;
using UnityEngine;
using BelmeZa;
using System.Linq;

public class WeeklyLeaderboard
{
    public readonly List<WeeklyLeaderboardEntry> WorldLeaderboardEntryList;
    public readonly List<WeeklyLeaderboardEntry> CountryLeaderboardEntryList;
    public readonly List<WeeklyLeaderboardEntry> RegionLeaderboardEntryList;
    public readonly string Country;
    public readonly string Region;
    public readonly string NextResetDate;

    public readonly int UserWorldRank;
    public readonly int UserCountryRank;
    public readonly int UserRegionRank;
    public readonly int worldTotal;
    public readonly int countryTotal;
    public readonly int regionTotal;

    /// <summary>
    /// Score of the user's world entry, or 0 when the user is not in the world list.
    /// </summary>
    public readonly int UserWordHighScore;

    /// <summary>
    /// Scratch slot reused by each lookup; after construction it holds the match from the last
    /// non-null list.
    /// </summary>
    private WeeklyLeaderboardEntry User;

    /// <summary>
    /// Empty lists; ranks and totals stay 0 and the strings stay null.
    /// </summary>
    public WeeklyLeaderboard()
    {
        WorldLeaderboardEntryList = new List<WeeklyLeaderboardEntry>();
        CountryLeaderboardEntryList = new List<WeeklyLeaderboardEntry>();
        RegionLeaderboardEntryList = new List<WeeklyLeaderboardEntry>();
    }

    public WeeklyLeaderboard( GetWeeklyLeaderboardResponse aServerResponse )
    {
        WorldLeaderboardEntryList = aServerResponse.WorldEntries;
        CountryLeaderboardEntryList = aServerResponse.CountryEntries;
        RegionLeaderboardEntryList = aServerResponse.RegionEntries;
        Country = aServerResponse.CountryName;
        Region = aServerResponse.RegionName;
        NextResetDate = aServerResponse.nextResetDate;
        worldTotal = aServerResponse.worldTotal;
        countryTotal = aServerResponse.countryTotal;
        regionTotal = aServerResponse.regionTotal; ;

        if( WorldLeaderboardEntryList != null )
        {
            WorldLeaderboardEntryList.Sort( SortWeeklyEntries );
            User = FindUser( WorldLeaderboardEntryList, MonoSingleton<AuthenticationModule>.Instance.UserDatabaseId );
            // A user missing from the world list gets rank -1, while one missing from the country
            // or region list gets 0. A null list leaves that rank at 0.
            if ( User != null)
            {
                UserWorldRank = User.Rank;
                UserWordHighScore = User.Score;
            }
            else
            {
                UserWorldRank = -1;
                UserWordHighScore = 0;
            }
        }

        if( CountryLeaderboardEntryList != null )
        {
            CountryLeaderboardEntryList.Sort( SortWeeklyEntries );
            User = FindUser( CountryLeaderboardEntryList, MonoSingleton<AuthenticationModule>.Instance.UserDatabaseId );
            UserCountryRank = ( User != null ) ? User.Rank : 0;
        }

        if( RegionLeaderboardEntryList != null )
        {
            RegionLeaderboardEntryList.Sort( SortWeeklyEntries );
            User = FindUser( RegionLeaderboardEntryList, MonoSingleton<AuthenticationModule>.Instance.UserDatabaseId );
            UserRegionRank = ( User != null ) ? User.Rank : 0;
        }
    }

    private int SortWeeklyEntries( WeeklyLeaderboardEntry aCompareA, WeeklyLeaderboardEntry aCompareB )
    {
        return -1 * aCompareA.Score.CompareTo( aCompareB.Score );
    }

    private WeeklyLeaderboardEntry FindUser( List<WeeklyLeaderboardEntry> aList, long aUserId )
    {
        // FirstOrDefault returns the first entry with the id, or null when none matches.
        return aList.FirstOrDefault( x => x.UserId == aUserId );
    }
}
