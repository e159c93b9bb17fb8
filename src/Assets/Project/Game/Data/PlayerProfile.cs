/// <summary>
/// Wraps one GetUserProfileResponse and reads almost every property straight from it, so the values
/// reflect the response given at construction. MatchesPlayed is derived as GamesWon + GamesLost, so
/// 7 won and 3 lost gives 10. IsInFirstPlay is true whenever GamesWon is 0, even after games were
/// lost. The ranking properties pass null through unchanged. RewardAdsConsumed is the only writable
/// value: it starts from DailyAdRewardViews and changes only here, not in the response. A null
/// response throws NullReferenceException in the constructor.
/// </summary>
public class PlayerProfile 
{
	private GetUserProfileResponse mServerResponse;
	private int mDailyRewardVideoViews;
	
	public PlayerProfile(GetUserProfileResponse aServerResponse)
	{
		mServerResponse = aServerResponse;
		mDailyRewardVideoViews = mServerResponse.DailyAdRewardViews;
	}
	
	public static PlayerProfile FromServerResponse(GetUserProfileResponse aServerResponse)
    {
        return new PlayerProfile(aServerResponse);
    }
	
	public int MatchesPlayed { get { return mServerResponse.GamesWon + mServerResponse.GamesLost; } }
	public int MatchesSent { get { return mServerResponse.TotalMatchSent; } }
	public int MatchesReceived { get { return mServerResponse.TotalMatchReceived; } }
	public int MatchesWon { get { return mServerResponse.GamesWon; } }
	public int MatchesLost { get { return mServerResponse.GamesLost; } }
	public int AllTimeHighScore { get { return mServerResponse.AllTimeHighScore; } }
	public int WeeklyHighScore { get { return mServerResponse.WeeklyHighScore; } }
	public int LastWeekHighScore { get { return mServerResponse.LastWeekHighScore; } }
	public string LastDailyRewardClaim { get { return mServerResponse.LastDailyRewardClaim; } }
	public bool IsUserNonPurchaser { get { return !mServerResponse.HasPurchasedIAP; } }
	public bool IsTutorialCompleted { get { return mServerResponse.IsTutorialCompleted; } }
	public bool IsInFirstPlay { get { return mServerResponse.GamesWon == 0; } }
	
	public long FriendsRanking { get { return mServerResponse.FriendsRanking; } }
	
	public string CountryName { get { return mServerResponse.CountryName; } }
    public string LastWeekCountryName { get { return mServerResponse.LastWeekCountryName; } }
    public long? CountryRanking { get { return mServerResponse.CountryRanking; } }
    public long CountryTotal { get { return mServerResponse.CountryTotal; } }
    public long? LastWeekCountryRanking { get { return mServerResponse.LastWeekCountryRanking; } }
    public long LastWeekCountryTotal { get { return mServerResponse.LastWeekCountryTotal; } }
    public string RegionName { get { return mServerResponse.RegionName; } }
    public string LastWeekRegionName { get { return mServerResponse.LastWeekRegionName; } }
    public long? RegionRanking { get { return mServerResponse.RegionRanking; } }
    public long RegionTotal { get { return mServerResponse.RegionTotal; } }
    public long? LastWeekRegionRanking { get { return mServerResponse.LastWeekRegionRanking; } }
    public long LastWeekRegionTotal { get { return mServerResponse.LastWeekRegionTotal; } }
    public long? WorldRanking { get { return mServerResponse.WorldRanking; } }
    public long WorldTotal { get { return mServerResponse.WorldTotal; } }
    public long? LastWeekWorldRanking { get { return mServerResponse.LastWeekWorldRanking; } }
    public long LastWeekWorldTotal { get { return mServerResponse.LastWeekWorldTotal; } }
    public int LeaderboardTier { get { return mServerResponse.LeaderboardTier; } }
    public int LeaderboardRingoReward { get { return mServerResponse.LeaderboardRingoReward; } }
    
    public WeeklyLeaderboardEntry FirstPlayer { get { return mServerResponse.FirstPlayer; } }

    public int RewardAdsConsumed { get { return mDailyRewardVideoViews; } set { mDailyRewardVideoViews = value; } }
}
