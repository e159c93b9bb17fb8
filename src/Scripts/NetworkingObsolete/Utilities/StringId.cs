/// <summary>
/// StringId.
/// </summary>
public class EAboutStringId
{
	/// <summary>
	/// Each constant is a string id inside the about section, passed to GetString or
	/// GetLocalizationId.
	/// </summary>
	public static readonly string ABOUT_BTN_OK= "about_btn_ok";
	public static readonly string ABOUT_LABEL_VERSION="about_label_version";
	public static readonly string ABOUT_TITLE_ABOUT="about_title_about";

	#region Static Methods

	/// <summary>
	/// Pairs the given id with the about section; the id is not checked against the constants
	/// above.
	/// </summary>
	public static allalor.localization.driver.messaging.LocalizationId GetLocalizationId(string aStringId)
	{
		return new allalor.localization.driver.messaging.LocalizationId {
			sectionName = ELocalizationSection.ABOUT,
			stringGuid = aStringId
		};
	}

	public static string GetString(string aStringId)
	{
		// Casts the localizer singleton to ILocalizerManager to reach its GetString, then looks
		// the id up in the about section.
		return ((allalor.localization.driver.ILocalizerManager)LocalizerManager.Instance).GetString(GetLocalizationId(aStringId));
	}
	#endregion
}
/// <summary>
/// ECampaignStringId.
/// </summary>
public class ECampaignStringId
{
	/// <summary>
	/// Same pattern as EAboutStringId, but every id here is looked up in the campaign section.
	/// </summary>
	public static readonly string CAMPAIGN_ERROR = "campaign_label_error";
	public static readonly string CAMPAIGN_EXPIRED = "campaign_label_expired";
	public static readonly string CAMPAIGN_ALREADY_CLAIMED = "campaign_label_claimed";
	public static readonly string CAMPAIGN_SUCCESS = "campaign_label_success";
	public static readonly string CAMPAIGN_REWARD_RINGO = "campaign_reward_item_ringo";
	public static readonly string CAMPAIGN_REWARD_BLAST = "campaign_reward_item_blast";
	public static readonly string CAMPAIGN_REWARD_INSTA = "campaign_reward_item_insta";
	public static readonly string CAMPAIGN_REWARD_POINT = "campaign_reward_item_point";
	public static readonly string CAMPAIGN_REWARD_VISION = "campaign_reward_item_vision";


	#region Static Methods

	public static allalor.localization.driver.messaging.LocalizationId GetLocalizationId(string aStringId)
	{
		return new allalor.localization.driver.messaging.LocalizationId {
			sectionName = ELocalizationSection.CAMPAIGN,
			stringGuid = aStringId
		};
	}

	public static string GetString(string aStringId)
	{
		// Same lookup as EAboutStringId.GetString, resolved under the campaign section instead.
		return ((allalor.localization.driver.ILocalizerManager)LocalizerManager.Instance).GetString(GetLocalizationId(aStringId));
	}
	#endregion
}
