/*
 * Holds the profile reply that FullSerializer fills field by field, matching each field to the
 * JSON key named in its fsProperty attribute. PlayerProfile wraps it and exposes most of these
 * values.
 */
using System;
using FullSerializer;

public class GetUserProfileResponse : AbstractResponse
{
    /// <summary>
    /// GamesWon feeds both MatchesPlayed and IsInFirstPlay in PlayerProfile.
    /// </summary>
    [fsProperty("gamesWon")]
    public int GamesWon;

    [fsProperty("gamesLost")]
    public int GamesLost;

    [fsProperty("weeklyHighScore")]
    public int WeeklyHighScore;
    
    [fsProperty("lastWeekHighScore")]
    public int LastWeekHighScore;
    
    [fsProperty("allTimeHighScore")]
    public int AllTimeHighScore;

    [fsProperty("lastDailyFreeRespinDate")]
    public DateTime LastDailyFreeRespinDate;

    [fsProperty("totalMatchSent")]
    public int TotalMatchSent;

    [fsProperty("totalMatchReceived")]
    public int TotalMatchReceived;

    /// <summary>
    /// PlayerProfile inverts this into IsUserNonPurchaser.
    /// </summary>
    [fsProperty("atLeastOneIAP")]
    public bool HasPurchasedIAP;

    [fsProperty("lastDailyRewardClaim")]
    public string LastDailyRewardClaim;

    [fsProperty("isTutorialCompleted")]
    public bool IsTutorialCompleted;

	/// <summary>
	/// Unlike the other keys, this JSON key starts with a capital letter, so changing the attribute
	/// string changes which key is read.
	/// </summary>
	[fsProperty("FriendsRanking")]
	public long FriendsRanking;
    
    [fsProperty("countryName")]
    public string CountryName;
    
    [fsProperty("lastWeekCountryName")]
    public string LastWeekCountryName;
    
    /// <summary>
    /// The rankings are long? so an absent or null ranking stays distinct from 0, while the
    /// matching totals are plain long.
    /// </summary>
    [fsProperty("countryRanking")]
    public long? CountryRanking;
    
    [fsProperty("countryTotal")]
    public long CountryTotal;
    
    [fsProperty("lastWeekCountryRanking")]
    public long? LastWeekCountryRanking;
    
    [fsProperty("lastWeekCountryTotal")]
    public long LastWeekCountryTotal;
    
    [fsProperty("regionName")]
    public string RegionName;
    
    [fsProperty("lastWeekRegionName")]
    public string LastWeekRegionName;
    
    [fsProperty("regionRanking")]
    public long? RegionRanking;
    
    [fsProperty("regionTotal")]
    public long RegionTotal;
    
    [fsProperty("lastWeekRegionRanking")]
    public long? LastWeekRegionRanking;
    
    [fsProperty("lastWeekRegionTotal")]
    public long LastWeekRegionTotal;
    
    [fsProperty("worldRanking")]
    public long? WorldRanking;
    
    [fsProperty("worldTotal")]
    public long WorldTotal;
    
    [fsProperty("lastWeekWorldRanking")]
    public long? LastWeekWorldRanking;
    
    [fsProperty("lastWeekWorldTotal")]
    public long LastWeekWorldTotal;
    
    [fsProperty("leaderboardTier")]
    public int LeaderboardTier;
    
    [fsProperty("leaderboardRingoReward")]
    public int LeaderboardRingoReward;
    
    [fsProperty("firstPlayer")]
    public WeeklyLeaderboardEntry FirstPlayer;
    
    [fsProperty("weeklyResults")]
    public WeeklyResultsData WeeklyResultsData;

    /// <summary>
    /// Seeds PlayerProfile.RewardAdsConsumed when the profile is built.
    /// </summary>
    [fsProperty("dailyAdRewardViews")]
    public int DailyAdRewardViews;
}
