/*
 * Holds the title screen's sign-in keys and resolves them under the TITLESCREEN section through
 * the shared LocalizerManager instance.
 */
using allalor.localization.driver.messaging;

public class ETitlescreenStringId
{
  public static readonly string TITLESCREEN_BTN_SIGNINEMAIL = "titlescreen_btn_signinemail";
  public static readonly string TITLESCREEN_BTN_SIGNINFACEBOOK = "titlescreen_btn_signinfacebook";
  public static readonly string TITLESCREEN_BUTTON_EMAIL = "titlescreen_button_email";
  public static readonly string TITLESCREEN_BUTTON_FACEBOOK = "titlescreen_button_facebook";
  public static readonly string TITLESCREEN_LABEL_SIGNINFACEBOOK = "titlescreen_label_sIgninfacebook";
  public static readonly string TITLESCREEN_LABEL_SIGNIN = "titlescreen_label_signin";
  public static readonly string TITLESCREEN_LABEL_SIGNINEMAIL = "titlescreen_label_signinemail";
  public static readonly string TITLESCREEN_LABEL_SIGNINFACEBOOKDISCLAIMER = "titlescreen_label_signinfacebookdisclaimer";
  public static readonly string TITLESCREEN_LOADER_WAITFACEBOOK = "titlescreen_loader_waitfacebook";
  public static readonly string TITLESCREEN_TEST_TEST = "titlescreen_test_test";

  /// <summary>
  /// Sets only the section and guid; the id string is passed on verbatim, with no trimming or
  /// change of case.
  /// </summary>
  public static LocalizationId GetLocalizationId(string aStringId)
  {
    return new LocalizationId()
    {
      sectionName = ELocalizationSection.TITLESCREEN,
      stringGuid = aStringId
    };
  }

  /// <summary>
  /// TITLESCREEN_LOADER_WAITFACEBOOK, for example, is looked up as guid
  /// "titlescreen_loader_waitfacebook" in section TITLESCREEN.
  /// </summary>
  public static string GetString(string aStringId)
  {
    return LocalizerManager.Instance.GetString(GetLocalizationId(aStringId));
  }
}
