/// <summary>
/// Byte-backed reward tiers numbered 1 to 5, each carrying two strings; 0, the default, names no
/// tier.
/// </summary>
public enum ELeaderboardReward : byte
{
    [LeaderboardReward("Trophy","TrophyPrize")]
    Champion    = 1,
    [LeaderboardReward("img_firstPlace", "GoldBag")]
    Gold        = 2,
    [LeaderboardReward("img_secondPlace", "SilverBag")]
    Silver      = 3,
    [LeaderboardReward("img_thirdPlace", "BronzeBag")]
    Bronze      = 4,
    /// <summary>
    /// Unranked carries the same two strings as Gold.
    /// </summary>
    [LeaderboardReward("img_firstPlace", "GoldBag")]
    Unranked    = 5,
}
