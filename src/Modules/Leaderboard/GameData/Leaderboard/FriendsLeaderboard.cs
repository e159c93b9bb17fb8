/*
 * Turns friend scores into a ranked view. The list is sorted in place by descending score, and the
 * user's position is found by Facebook id. A top list of at most seven entries is then built
 * around that position. Both data constructors run the same steps.
 */
using System.Collections.Generic;
using UnityEngine;
using BelmeZa;

public class FriendsLeaderboard
{
    public readonly List<FriendLeaderboardEntry> FriendLeaderboardCompleteEntryList;
    public readonly List<FriendLeaderboardEntry> FriendLeaderboardTopList;

    public readonly int UserRank;

    public FriendsLeaderboard()
    {
        FriendLeaderboardCompleteEntryList = new List<FriendLeaderboardEntry>();
        FriendLeaderboardTopList = new List<FriendLeaderboardEntry>();
        UserRank = -1;
    }

    public FriendsLeaderboard( GetFriendsLeaderboardResponse aServerResponse )
    {
        FriendLeaderboardCompleteEntryList = aServerResponse.Scores;
        // If the list is null, the top list stays null and UserRank keeps its default of 0.
        if( FriendLeaderboardCompleteEntryList != null )
        {
            FriendLeaderboardCompleteEntryList.Sort( SortFriendEntries );
            UserRank = FindUserRank( FriendLeaderboardCompleteEntryList, MonoSingleton<FacebookModule>.Instance.UserFacebookId );
            FriendLeaderboardTopList = new List<FriendLeaderboardEntry>();
            GetLeaderboardTop( FriendLeaderboardCompleteEntryList, UserRank );
        }
    }

    public FriendsLeaderboard( List<FriendLeaderboardEntry> aListFriends )
    {
        FriendLeaderboardCompleteEntryList = aListFriends;
        if( FriendLeaderboardCompleteEntryList != null )
        {
            FriendLeaderboardCompleteEntryList.Sort( SortFriendEntries );
            UserRank = FindUserRank( FriendLeaderboardCompleteEntryList, MonoSingleton<FacebookModule>.Instance.UserFacebookId );
            FriendLeaderboardTopList = new List<FriendLeaderboardEntry>();
            GetLeaderboardTop( FriendLeaderboardCompleteEntryList, UserRank );
        }
    }

    private int SortFriendEntries( FriendLeaderboardEntry aCompareA, FriendLeaderboardEntry aCompareB )
    {
        // Negating CompareTo gives descending order, highest score first. List.Sort is not stable,
        // so equal scores may come out in any order.
        return -1 * aCompareA.Score.CompareTo( aCompareB.Score );
    }

    /// <summary>
    /// Returns the zero-based index of the first entry with the id, or -1 when it is absent.
    /// </summary>
    private int FindUserRank( List<FriendLeaderboardEntry> aList, string aFacebookId )
    {
        // Find user faceBook Id
        return aList.FindIndex( x => x.FacebookId == aFacebookId );
    }

    /// <summary>
    /// With n = min(count, 7), a user at index below 4, or missing at -1, gets the first n entries.
    /// Otherwise the list takes the first 3 entries, plus n-3 entries starting one above the user,
    /// shifted up so the window never runs past the last entry. Example with 20 entries: a user at
    /// 10 gives start min(9, 16) = 9, so indices 0-2 and 9-12. A user at 18 gives start 16, so
    /// 16-19. Each added entry's Rank is set to its index in the full list.
    /// </summary>
    private void GetLeaderboardTop( List<FriendLeaderboardEntry> aList, int aUserRank )
    {
        int tNumberOfTopPlayers = Mathf.Min( aList.Count, 7 );

        if( aUserRank < 4 )
        {
            for( int i = 0; i < tNumberOfTopPlayers; ++i )
            {
                FriendLeaderboardTopList.Add( aList[i] );
                FriendLeaderboardTopList[i].Rank = i;
            }
        }
        else
        {
            for( int i = 0; i < 3; ++i )
            {
                FriendLeaderboardTopList.Add( aList[i] );
                FriendLeaderboardTopList[i].Rank = i;
            }
            int tStartIndex = Mathf.Min( aUserRank - 1, aList.Count - ( tNumberOfTopPlayers - 3 ) );
            for( int i = 0; i < tNumberOfTopPlayers - 3; ++i )
            {
                FriendLeaderboardTopList.Add( aList[tStartIndex + i] );
                FriendLeaderboardTopList[FriendLeaderboardTopList.Count - 1].Rank = tStartIndex + i;
            }
        }
    }
}
