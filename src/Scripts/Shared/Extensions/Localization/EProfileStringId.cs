/*
 * Holds the string keys of the profile screen's texts and turns any of them into a localized
 * string by pairing it with the PROFILE section and asking the shared LocalizerManager instance
 * for the text.
 */
using allalor.localization.driver.messaging;

public class EProfileStringId
{
  public static readonly string PROFILE_BTN_EDIT = "profile_btn_edit";
  public static readonly string PROFILE_BTN_LINKTOFACEBOOK = "profile_btn_linktofacebook";
  public static readonly string PROFILE_BTN_LOGOUT = "profile_btn_logout";
  public static readonly string PROFILE_LABEL_COUNTRY = "profile_label_country";
  public static readonly string PROFILE_LABEL_FRIENDNOFB = "profile_label_friendnofb";
  public static readonly string PROFILE_LABEL_FRIENDSRANK = "profile_label_friendsrank";
  public static readonly string PROFILE_LABEL_GAMESLOST = "profile_label_gameslost";
  public static readonly string PROFILE_LABEL_GAMESPLAYED = "profile_label_gamesplayed";
  public static readonly string PROFILE_LABEL_GAMESWON = "profile_label_gameswon";
  public static readonly string PROFILE_LABEL_HIGHSCORE = "profile_label_highscore";
  public static readonly string PROFILE_LABEL_LASTWEEK = "profile_label_lastweek";
  public static readonly string PROFILE_LABEL_MAXLEVEL = "profile_label_maxlevel";
  public static readonly string PROFILE_LABEL_NOSCORE = "profile_label_noscore";
  public static readonly string PROFILE_LABEL_OUTOF = "profile_label_outof";
  public static readonly string PROFILE_LABEL_THISWEEK = "profile_label_thisweek";
  public static readonly string PROFILE_LABEL_WORLD = "profile_label_world";
  public static readonly string PROFILE_LINK_CANTLINKMESSAGE = "profile_link_cantlinkmessage";
  public static readonly string PROFILE_LINK_CANTLINKTITLE = "profile_link_cantlinktitle";
  public static readonly string PROFILE_LINK_CONFIRMMESSAGE = "profile_link_confirmmessage";
  public static readonly string PROFILE_TITLE_PROFILE = "profile_title_profile";

  /// <summary>
  /// Builds the lookup key from the fixed PROFILE section and the given id; any string is accepted,
  /// so an id that is not one of the constants above is passed on unchanged.
  /// </summary>
  public static LocalizationId GetLocalizationId(string aStringId)
  {
    return new LocalizationId()
    {
      sectionName = ELocalizationSection.PROFILE,
      stringGuid = aStringId
    };
  }

  /// <summary>
  /// A fresh LocalizationId is built on every call, so PROFILE_LABEL_WORLD, for example, becomes
  /// section PROFILE with guid "profile_label_world" before the lookup.
  /// </summary>
  public static string GetString(string aStringId)
  {
    return LocalizerManager.Instance.GetString(GetLocalizationId(aStringId));
  }
}
