/// <summary>
/// EGHBIEvent
/// </summary>
public class EGHBIEvent
{
	/// <summary>
	/// Event names. The trailing notes list the attributes each event needs, with values taken from
	/// EGHBIString.
	/// </summary>
	public static readonly string RewardAdDisplayed = "ad_display";			//EventAdDisplay				Need attributes: gh_rewardAdType
	public static readonly string CurrencyAdd = "currency_add";				//EventCurrencyAdd				Need attributes: gh_currencyType, gh_amount, gh_currencyTotal
	public static readonly string CurrencySpend = "currency_spend";			//EventCurrencySpend			Need attributes: gh_currencyType, gh_amount, gh_currencyTotal
	public static readonly string FriendInvite = "friend_invite";			//EventFriendInvite
	public static readonly string GraphData = "graph_data";					//EventGraphData
	public static readonly string HowTo = "how_to";							//EventHowTo
	public static readonly string Loading = "loading";						//EventLoading
	public static readonly string PowerUpUsage = "powerup_usage";			//EventPowerupUsage				Need attributes: gh_powerUpId, gh_amount
	/// <summary>
	/// Unlike PowerUpUsage, this one takes source and powerup_id without the gh_ prefix.
	/// </summary>
	public static readonly string PowerUpAdded = "powerup_add";				//EventPowerupAdded				Need attributes: source, powerup_id, gh_amount
	/// <summary>
	/// Same string as EGHBIString.CurrencyAddPurchase, but here it is an event name rather than an
	/// attribute value.
	/// </summary>
	public static readonly string Purchase = "purchase";					//EventPurchase
	public static readonly string RandomFriend = "random_friend";			//EventRandomFriend				Need attributes: gh_addOrRemove
	public static readonly string RewardedVideo = "rewarded_video";			//EventRewardedVideo			Need attributes: gh_source	
	public static readonly string RoundEnd = "round_end";					//EventRoundEnd
	public static readonly string RoundStart = "round_start";				//EventRoundStart
	public static readonly string SessionEnd = "session_end";				//EventSessionEnd				Need attributes: gh_type
	public static readonly string StoreOpen = "store_open";					//EventStoreOpen				Need attributes: gh_currencyTotal, gh_currencyType
	public static readonly string SupportEmail = "support_email";			//EventSupportEmail
	public static readonly string Tutorial = "tutorial";					//EventTutorial
	public static readonly string UiAction = "ui_action";					//EventUiAction					Need attributes: source, actionType
	public static readonly string UiView = "ui_view";						//EventUiView					Need attributes: source
}
