/// <summary>
/// EGHBIString
/// </summary>

public class EGHBIString
{
    //Attributes:
	//For use with EventAttributes

	//For EventTokenSourceType:
	//To be used on the gh_source key
	public static readonly string SourceChallenge = "challenge";				//When looking to categorize an event that is occurring while an actual match is played.
	/// <summary>
	/// These values are what gets recorded. Renaming a field is harmless, but editing a string
	/// changes the reported data.
	/// </summary>
	public static readonly string SourceFBIncentive = "facebook_incentive";		//Used exclusively as a parameter for baited ask triggers
	public static readonly string SourceLeaderboard = "leaderboard_reward";		//Used exclusively as a parameter for CurrencyAdd : Rewards based on finishing positions
	public static readonly string SourceDailyReward = "dailyreward";			//Used exclusively as a parameter for CurrencyAdd : Reward given every day on consecutive days.

	//For EventTokensEarnedType:
	//To be used on the gh_source key
	public static readonly string CurrencyAddPurchase = "purchase";								//When a currency is added after a Payment event and reward
	/// <summary>
	/// Incoming and outgoing pairs differ only by prefix. Keep the values distinct so the two match
	/// directions stay separable.
	/// </summary>
	public static readonly string CurrencyAddIncomingChallengeCompleteRewards = "incomingchallengecomplete";	//When a currency is added when a match received was finished and awaiting an opponent
	public static readonly string CurrencyAddIncomingChallengeCompleteLevelUp = "incomingchallengelevelup";		//When a currency is added after a received match
	public static readonly string CurrencyAddOutgoingChallengeCompleteRewards = "outgoingchallengecomplete";	//When a currency is added when a match sent was finished and awaiting an opponent
	public static readonly string CurrencyAddOutgoingChallengeCompleteLevelUp = "outgoingchallengelevelup";		//When a currency is added after a sent match
	
	//For EventTokensSpentType:
	public static readonly string CurrencyRingos = "ringos";				//To be used on the gh_currencyType key
	/// <summary>
	/// Ringos is a currency type value for gh_currencyType, unlike the spend sources below, which
	/// go on gh_source.
	/// </summary>
	public static readonly string CurrencySpentPowerUp = "powerup";			//To be used on the gh_source key			
	public static readonly string CurrencySpentRespin = "respin";			//To be used on the gh_source key
	public static readonly string CurrencySpentRetry = "retry";				//To be used on the gh_source key

	//For StoreOpenEventScreenType:
	//These key/value pairs need to me used without the gh_source
	public static readonly string LocationMainMenu = "mainmenuscreen";				//To be used on the location key
	public static readonly string LocationResultsScreen = "resultsscreen";			//To be used on the location key
	public static readonly string LocationMatchScreen = "matchscreen";				//To be used on the location key
	public static readonly string LocationMatchSettingsScreen = "matchsettingsscreen";	//To be used on the location key
	
	//For RoundEndExitReason
	public static readonly string ExitTypeCancel = "cancel";				//To be used on the gh_source key		
	/// <summary>
	/// Each exit reason goes under gh_source on its own. The values are single lowercase words and
	/// must match exactly.
	/// </summary>
	public static readonly string ExitTypeForfeit = "forfeit";				//To be used on the gh_source key
	public static readonly string ExitTypeSent = "sent";					//To be used on the gh_source key
	public static readonly string ExitTypeLose = "lose";					//To be used on the gh_source key
	public static readonly string ExitTypeWin = "win";						//To be used on the gh_source key
	public static readonly string ExitTypeTimeOut = "timeout";				//To be used on the gh_source key

	//For EventRandomFriendSelect
	public static readonly string RandomFriendAdd = "add";
	/// <summary>
	/// Values for the gh_addOrRemove attribute that EGHBIEvent.RandomFriend needs.
	/// </summary>
	public static readonly string RandomFriendRemove = "remove";

	//For SessionEndReason
	public static readonly string SessionEndAndroidBack = "androidback";
	/// <summary>
	/// Values for the gh_type attribute that EGHBIEvent.SessionEnd needs.
	/// </summary>
	public static readonly string SessionEndPause = "pause";
	public static readonly string SessionEndQuit = "quit";
}
