/*
 * Holds the welcome screen's keys and resolves them under the WELCOME section through the shared
 * LocalizerManager instance.
 */
using allalor.localization.driver.messaging;

public class EWelcomeStringId
{
  public static readonly string WELCOME_TITLE = "welcome_title";
  public static readonly string WELCOME_BTN_EXIT = "welcome_btn_exit";
  public static readonly string WELCOME_DESCRIPTION = "welcome_description";
  public static readonly string WELCOME_INFO = "welcome_info";
  public static readonly string WELCOME_INFO_LINK = "welcome_info_link";

  /// <summary>
  /// Pairs any given id with the WELCOME section, so WELCOME_INFO_LINK becomes guid
  /// "welcome_info_link".
  /// </summary>
  public static LocalizationId GetLocalizationId(string aStringId)
  {
    return new LocalizationId()
    {
      sectionName = ELocalizationSection.WELCOME,
      stringGuid = aStringId
    };
  }

  public static string GetString(string aStringId)
  {
    return LocalizerManager.Instance.GetString(GetLocalizationId(aStringId));
  }
}
