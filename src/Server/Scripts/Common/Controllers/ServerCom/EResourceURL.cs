/// <summary>
/// The game server's resources, relative to its URL ({0}: an id or a code).
/// </summary>
public static class EResourceURL
{
	/// <summary>
	/// Each path is appended to the server URL that the channel was given, and ToVersionedURL puts
	/// the version in front of it, so ToVersionedURL(Time, 2) gives "/v2/time".
	/// </summary>
	public const string Time = "/time";
	public const string ClientVersion = "/client/version";
	public const string Template = "/template";

	/// <summary>
	/// Because these strings are const, they are copied into every assembly that uses them, so an
	/// edited path reaches other assemblies only once they are rebuilt.
	/// </summary>
	public const string Auth = "/auth";
	public const string AuthFacebook = "/auth/facebook";
	public const string AuthCreate = "/auth/create";
	public const string AuthStatus = "/auth/status";
	public const string AuthSetPassword = "/auth/password";
	public const string AuthResetPassword = "/auth/password/reset";
	public const string AuthMerge = "/auth/merge";
	public const string AuthMergeValidate = "/auth/merge/validate";
	public const string AuthSignOut = "/auth/signout";
	public const string AuthIncentive = "/auth/incentive";

	public const string Profile = "/profile";
	/// <summary>
	/// ToVersionedURL passes its text as a format argument, not as the format, so this {0} survives
	/// it and must still be replaced with string.Format; for example, "/v1/profile/locale/{0}"
	/// formatted with "fr" gives "/v1/profile/locale/fr".
	/// </summary>
	public const string ProfileLocale = "/profile/locale/{0}";
	public const string ProfileDailyReward = "/profile/dailyreward";
	public const string ProfileTutorialComplete = "/profile/tutorial/complete";
	public const string ProfileTutorialResete = "/profile/tutorial/reset";

	/// <summary>
	/// When a request derived from AbstractGetRequest uses one of these paths, its non-null fields
	/// follow the path as a query string, as in "/friends?page=2".
	/// </summary>
	public const string Inventory = "/inventory";
	public const string InventoryConsumePowerUp = "/inventory/consume";

	public const string Friends = "/friends";
	public const string FriendsAdd = "/friends/add";
	public const string FriendsRemove = "/friends/remove";
	public const string FriendsIncentiveInvite = "/friends/incentive/invite";
	public const string FBFriendsInvited = "/friends/incentive/invited";
	public const string FBMarkRewardedIDs = "/friends/incentive/rewarded";
	public const string FBRemoveRewardedIDs = "/friends/incentive/rewarded/remove";

	/// <summary>
	/// A path the server does not know comes back as a 404, which WWWUtil.GetRequestFailureCause
	/// turns into ResourceNotFound, and NetworkMessager still counts that response as connected.
	/// </summary>
	public const string Challenge = "/challenge";
	public const string ChallengeCancel = "/challenge/cancel";
	public const string ChallengeComplete = "/challenge/complete";
	public const string ChallengeDelete = "/challenge/delete";
	public const string ChallengeExtends = "/challenge/extend";
	public const string ChallengeForfeit = "/challenge/forfeit";
	public const string ChallengeFriend = "/challenge/friend";
	public const string ChallengeHide = "/challenge/hide";
	public const string ChallengeOpponent = "/challenge/opponent";
	public const string ChallengeRandom = "/challenge/random";
	public const string ChallengeRetry = "/challenge/retry";
	public const string ChallengeReward = "/challenge/reward";
	public const string ChallengeResultSender = "/challenge/result/sender";
	public const string ChallengeResultReceiver = "/challenge/result/receiver";
	public const string ChallengePurchaseFriend = "/challenge/purchase/friend";
	public const string ChallengePurchaseFriendResponse = "/challenge/purchase/friend/response";
	public const string ChallengePurchaseRandom = "/challenge/purchase/random";
	public const string ChallengePurchaseRandomResponse = "/challenge/purchase/random/response";
	public const string DynamicMatchConfigCommonStage = "/match/stage";

	public const string LeaderboardWeekly = "/leaderboard/weekly";
	public const string LeaderboardFriends = "/leaderboard/friends";
	public const string LeaderboardFriendsLastWeek = "/leaderboard/friends/lastweek";
	public const string LeaderboardReward = "/leaderboard/reward";

	public const string PurchaseAndroid = "/purchase/android";
	public const string PurchaseiOS = "/purchase/ios";
	public const string PurchaseInGame = "/purchase/ingame";
	public const string PurchaseRetry = "/purchase/retry";
	public const string PurchaseRespin = "/purchase/respin";

	/// <summary>
	/// The {0} sits in the middle of the path, so the id must be formatted in before
	/// AbstractGetRequest.GetResourceURL adds a query string, because that method concatenates the
	/// query straight onto mResourceURL.
	/// </summary>
	public const string CampaignClaim = "/campaign/{0}/claim";
	public const string RewardsVideoConsume = "/rewards/video";
}
