/*
 * Holds the settings menu's button keys and resolves them under the SETTINGS section through
 * LocalizerManager.Instance.
 */
using allalor.localization.driver.messaging;

public class ESettingsStringId
{
  public static readonly string SETTINGS_BTN_HOWTOPLAY = "settings_btn_howtoplay";
  public static readonly string SETTINGS_BTN_LEADERBOARD = "settings_btn_leaderboard";
  public static readonly string SETTINGS_BTN_OPTIONS = "settings_btn_options";
  public static readonly string SETTINGS_BTN_PROFILE = "settings_btn_profile";

  public static LocalizationId GetLocalizationId(string aStringId)
  {
    return new LocalizationId()
    {
      sectionName = ELocalizationSection.SETTINGS,
      stringGuid = aStringId
    };
  }

  /// <summary>
  /// SETTINGS_BTN_PROFILE, for example, is looked up as guid "settings_btn_profile" in section
  /// SETTINGS.
  /// </summary>
  public static string GetString(string aStringId)
  {
    return LocalizerManager.Instance.GetString(GetLocalizationId(aStringId));
  }
}
