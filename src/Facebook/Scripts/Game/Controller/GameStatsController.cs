/*
 * Keeps per-match counters for a fixed set of game events and exports them keyed by the string
 * names attached to each enum member. Init builds the dictionary and zero-fills it through
 * ResetStats, callers add to counters with AddStat, and ServerGameStats uses reflection to re-key
 * the same counts by attribute name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using BelmeZa;

public class GameStatsController : AbstractSingleton<GameStatsController>
{
    /// <summary>
    /// Each member needs a GameStat attribute with a distinct name, because ServerGameStats reads
    /// the first attribute without checking and adds the names to a dictionary that rejects
    /// duplicates.
    /// </summary>
    public enum EGameStat
    {
        [GameStat("blastTiles")] BLAST_TILE,
        [GameStat("blastChains")] BLAST_CHAIN,
        [GameStat("singleSlingos")] ELREVIA,
        [GameStat("doubleSlingos")] ELREVIA_DOUBLE,
        [GameStat("tripleSlingos")] ELREVIA_TRIPLE,
        [GameStat("quadSlingos")] ELREVIA_QUAD,
        [GameStat("pupSlingoVisionUsed")] POWERUP_SLINGOVISION,
        [GameStat("pupInstaSlingoUsed")] POWERUP_INSTASLINGO,
        [GameStat("pupPointMultiplierUsed")] POWERUP_POINTMULTIPLIER,
        [GameStat("pupBlastTilesUsed")] POWERUP_BLASTTILE
    } ;

    private Dictionary<EGameStat, int> mGameStats;

    public GameStatsController()
    {
    }

    public void GameScoreController()
    {
    }

    protected override void Init()
    {
        mGameStats = new Dictionary<EGameStat, int>();

        ResetStats();
    }

    protected override void Destroy()
    {
    }

    public void ResetStats()
    {
        // Clearing first and then re-adding every enum value leaves each stat at zero, so AddStat
        // normally takes the increment branch.
        mGameStats.Clear();

        foreach (EGameStat lStat in Enum.GetValues(typeof(EGameStat)))
        {
            mGameStats.Add(lStat, 0);
        }
    }

    public void AddStat(EGameStat aStat, int aCount)
    {
        if (!mGameStats.ContainsKey(aStat))
        {
            mGameStats.Add(aStat, aCount);
        }
        else
        {
            mGameStats[aStat] += aCount;
        }
    }

    /// <summary>
    /// Returns the stored dictionary itself, so changes made by callers alter the counts.
    /// </summary>
    public Dictionary<EGameStat, int> CurrentGameStats
    {
        get { return mGameStats; }
    }

    public Dictionary<string, int> ServerGameStats
    {
        get
        {
            Dictionary<string, int> lReturn = new Dictionary<string, int>();

            Type lType = typeof(EGameStat);

            foreach (KeyValuePair<EGameStat, int> lPair in mGameStats)
            {
                // Example: BLAST_TILE with count 3 becomes the pair "blastTiles" → 3, and ELREVIA
                // becomes "singleSlingos".
                MemberInfo[] lMemInfo = lType.GetMember(lPair.Key.ToString());
                object[] lAttributes = lMemInfo[0].GetCustomAttributes(typeof(GameStatAttribute), false);

                lReturn.Add(((GameStatAttribute)lAttributes[0]).mStatName, lPair.Value);
            }

            return lReturn;
        }
    }
}

public class GameStatAttribute : Attribute
{
    public readonly string mStatName;

    public GameStatAttribute(string aStatName)
    {
        mStatName = aStatName;
    }
}
