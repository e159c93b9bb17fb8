/*
 * Holds one match's gameplay counters as public fields that other code fills in.
 * ToPellaNoBIExtensionData copies them into the shared extension data dictionary, which is
 * returned for analytics. The dictionary keys, not the field names, are what that output uses.
 */
using System.Collections.Generic;

public class MatchStatsTracker : IDestroyable
{
    public int Slingos;
    public int DoubleSlingos;
    public int TripleSlingos;
    public int QuadrupleSlingos;
    public int SpawnedBlastTiles;
    public int UsedBlastTiles;
    public string ExitType;
    public int Spins;
    public int Score;
    public int MatchLength;
    public int BoostMeterAddition;
    public int TimeAdds;
    public int TimeLosts;
    public int TimePauses;
    public int SpentRingos;
    public int SpawnedJokers;
    public int UsedJokers;
    public int SpawnedSuperJokers;
    public int UsedSuperJokers;
    /// <summary>
    /// Defaults to "NA", so pattern_complete has a value even when no pattern is recorded.
    /// </summary>
    public string PatternComplete = "NA";
    public int Devilkins;
    public int SpawnedBombs;
    public int UsedBombs;
    public int Rockets;
    public int MissedDaubs;

    public void Destroy()
    {
    }

    public Dictionary<string, object> ToPellaNoBIExtensionData()
    {
        // Dictionary.Add throws if the shared data already holds any of the keys added below.
        var dataToReturn = VELNOROHandler.GetSharedExtensionData();
        dataToReturn.Add("slingos", Slingos);
        dataToReturn.Add("double_slingos", DoubleSlingos);
        dataToReturn.Add("triple_slingos", TripleSlingos);
        dataToReturn.Add("quadruple_slingos", QuadrupleSlingos);
        dataToReturn.Add("blast_tiles", SpawnedBlastTiles);
        dataToReturn.Add("blast_tiles_used", UsedBlastTiles);
        dataToReturn.Add("exit_type", ExitType);
        dataToReturn.Add("spins", Spins);
        dataToReturn.Add("score", Score);
        // Some keys differ from the field names, for example MatchLength goes out as round_length
        // and MissedDaubs as missing_daubs.
        dataToReturn.Add("round_length", MatchLength);
        dataToReturn.Add("boost_meter_time_add", BoostMeterAddition);
        dataToReturn.Add("time_add", TimeAdds);
        dataToReturn.Add("time_lose", TimeLosts);
        dataToReturn.Add("time_pause", TimePauses);
        dataToReturn.Add("ringo_spent", SpentRingos);
        dataToReturn.Add("jokers", SpawnedJokers);
        dataToReturn.Add("jokers_used", UsedJokers);
        dataToReturn.Add("super_jokers", SpawnedSuperJokers);
        dataToReturn.Add("super_jokers_used", UsedSuperJokers);
        dataToReturn.Add("bombs", SpawnedBombs);
        dataToReturn.Add("bombs_used", UsedBombs);
        dataToReturn.Add("devilkin", Devilkins);
        dataToReturn.Add("rockets", Rockets);
        dataToReturn.Add("missing_daubs", MissedDaubs);
        dataToReturn.Add("pattern_complete", PatternComplete);
        
        return dataToReturn;
    }
}
