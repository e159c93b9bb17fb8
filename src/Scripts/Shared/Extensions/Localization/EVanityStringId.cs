/*
 * Holds the keys of player vanity titles and resolves them under the VANITY section through
 * LocalizerManager.Instance.
 */
using allalor.localization.driver.messaging;

public class EVanityStringId
{
  public static readonly string VANITY_TITLE_AMATEUR = "vanity_title_amateur";
  public static readonly string VANITY_TITLE_BEST_CANADA = "vanity_title_best_canada";
  public static readonly string VANITY_TITLE_EXPERT = "vanity_title_expert";
  public static readonly string VANITY_TITLE_MASTER = "vanity_title_master";
  public static readonly string VANITY_TITLE_NEWBIE = "vanity_title_newbie";

  public static LocalizationId GetLocalizationId(string aStringId)
  {
    return new LocalizationId()
    {
      sectionName = ELocalizationSection.VANITY,
      stringGuid = aStringId
    };
  }

  /// <summary>
  /// Each call builds a new id with section VANITY, so VANITY_TITLE_EXPERT is looked up as guid
  /// "vanity_title_expert".
  /// </summary>
  public static string GetString(string aStringId)
  {
    return LocalizerManager.Instance.GetString(GetLocalizationId(aStringId));
  }
}
