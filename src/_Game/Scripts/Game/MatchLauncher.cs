/*
 * Keeps, in static fields, the state that carries over from match setup into a running match:
 * three modifiers, a retry flag, the current and next match ids and a stats tracker. Setup code
 * stores the modifiers first. NewMatch or LaunchMatch then opens a match, and LaunchMatch switches
 * to the match screen. EndMatch closes the match.
 */
using UnityEngine;
using System.Collections.Generic;
public static class MatchLauncher
{
    private static AbstractMatchModifier mGameplayModifier;
    public static AbstractMatchModifier GameplayModifier
    {
        get { return mGameplayModifier; }
    }
    private static AbstractMatchModifier mBonusModifier;
    public static AbstractMatchModifier BonusModifier
    {
        get { return mBonusModifier; }
    }
    private static AbstractMatchModifier mMalusModifier;
    public static AbstractMatchModifier MalusModifier
    {
        get { return mMalusModifier; }
    }
    private static bool mIsFromRetry;
    public static bool IsFromRetry
    {
        get
        {
            return mIsFromRetry;
        }
        set
        {
            mIsFromRetry = value;
        }
    }
    private static int mNextMatchId = 1;
    public static int NextMatchId
    {
        get { return mNextMatchId; }
    }
    private static int mCurrentMatchId = 1;
    public static int CurrentMatchId
    {
        get { return mCurrentMatchId; }
    }
    private static MatchStatsTracker mMatchStatsTracker;
    public static MatchStatsTracker StatsTracker
    {
        get { return mMatchStatsTracker; }
    }


    /// <summary>
    /// Reads indices 0, 1 and 2 as gameplay, bonus and malus, so the list needs at least three
    /// entries or the indexer throws.
    /// </summary>
    public static void SetUpcomingMatchModifiers(List<AbstractMatchModifier> aMatchModifiersList)
    {
        mGameplayModifier = aMatchModifiersList[0];
        mBonusModifier = aMatchModifiersList[1];
        mMalusModifier = aMatchModifiersList[2];
    }

    public static void ClearMatchModifiers()
    {
        mGameplayModifier = null;
        mBonusModifier = null;
        mMalusModifier = null;
    }

    public static void NewMatch()
    {
        // Post-increment: with next id 1 the current id becomes 1 and the next becomes 2.
        mCurrentMatchId = mNextMatchId++;
        mMatchStatsTracker = new MatchStatsTracker();
    }

    public static void LaunchMatch()
    {
        // A tracker that already exists keeps its id and stats.
        if (mMatchStatsTracker == null)
        {
            MatchLauncher.NewMatch();
        }
        SlingoScreenManager.Instance.ChangeScreen(EScreens.Game.MatchScreen, EScreens.Game.MatchScreen);
    }

    public static void EndMatch()
    {
        if (mMatchStatsTracker != null)
        {
            mMatchStatsTracker.Destroy();
        }
        // Moves the current id to the next id without advancing it, so current 1 and next 2 both
        // end as 2.
        mCurrentMatchId = mNextMatchId;
    }

    public static void ResetMatchId()
    {
        mNextMatchId = 1;
    }
}
