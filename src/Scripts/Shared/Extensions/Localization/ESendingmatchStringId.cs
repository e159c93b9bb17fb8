/*
 * Holds the keys of the match-sending screen's texts and resolves each one under the SENDINGMATCH
 * section through the shared LocalizerManager instance.
 */
using allalor.localization.driver.messaging;

public class ESendingmatchStringId
{
  public static readonly string SENDINGMATCH_BUTTON_CONTINUE = "sendingmatch_button_continue";
  public static readonly string SENDINGMATCH_BUTTON_RETRY = "sendingmatch_button_retry";
  public static readonly string SENDINGMATCH_BUTTON_SEND = "sendingmatch_button_send";
  public static readonly string SENDINGMATCH_LABEL_DESTINATION = "sendingmatch_label_destination";
  public static readonly string SENDINGMATCH_LABEL_PENDING = "sendingmatch_label_pending";
  public static readonly string SENDINGMATCH_LABEL_SENT = "sendingmatch_label_sent";
  public static readonly string SENDINGMATCH_LABEL_TITLE = "sendingmatch_label_title";
  public static readonly string SENDINGMATCH_TOASTER_SENT = "sendingmatch_toaster_sent";

  /// <summary>
  /// Only the section is fixed here; the id is copied into stringGuid without any checks.
  /// </summary>
  public static LocalizationId GetLocalizationId(string aStringId)
  {
    return new LocalizationId()
    {
      sectionName = ELocalizationSection.SENDINGMATCH,
      stringGuid = aStringId
    };
  }

  /// <summary>
  /// Builds a new LocalizationId on each call and returns whatever text the manager yields for it
  /// in the active language.
  /// </summary>
  public static string GetString(string aStringId)
  {
    return LocalizerManager.Instance.GetString(GetLocalizationId(aStringId));
  }
}
