/*
 * Lists the keys of the result screen's texts and resolves them through the shared
 * LocalizerManager instance under the RESULTSCREEN section.
 */
using allalor.localization.driver.messaging;

public class EResultscreenStringId
{
  public static readonly string RESULTSCREEN_BUTTON_CONTINUE = "resultscreen_button_continue";
  public static readonly string RESULTSCREEN_BUTTON_RETRY = "resultscreen_button_retry";
  public static readonly string RESULTSCREEN_LABEL_ANDTHEWINNER = "resultscreen_label_andthewinner";
  public static readonly string RESULTSCREEN_LABEL_EARNED = "resultscreen_label_earned";
  public static readonly string RESULTSCREEN_LABEL_GRATZ = "resultscreen_label_gratz";
  public static readonly string RESULTSCREEN_LABEL_LEVELUP = "resultscreen_label_levelup";
  public static readonly string RESULTSCREEN_LABEL_NEXTLEVEL = "resultscreen_label_nextlevel";
  public static readonly string RESULTSCREEN_LABEL_VS = "resultscreen_label_vs";
  public static readonly string RESULTSCREEN_LABEL_WIN_BIG = "resultscreen_label_win_big";
  public static readonly string RESULTSCREEN_LABEL_WIN_SMALL = "resultscreen_label_win_small";

  /// <summary>
  /// Pairs the id with the RESULTSCREEN section; the id is not checked against the constants, so an
  /// unknown one reaches the lookup unchanged.
  /// </summary>
  public static LocalizationId GetLocalizationId(string aStringId)
  {
    return new LocalizationId()
    {
      sectionName = ELocalizationSection.RESULTSCREEN,
      stringGuid = aStringId
    };
  }

  /// <summary>
  /// For example, RESULTSCREEN_BUTTON_RETRY is looked up as guid "resultscreen_button_retry" in
  /// section RESULTSCREEN.
  /// </summary>
  public static string GetString(string aStringId)
  {
    return LocalizerManager.Instance.GetString(GetLocalizationId(aStringId));
  }
}
