/*
 * Holds the keys of the email sign-in texts and turns a key into a localized string. A key goes
 * into a LocalizationId tagged with the EMAILSIGNIN section, which GetString hands to the
 * LocalizerManager singleton.
 */
using allalor.localization.driver.messaging;

/// <summary>
/// Each value is its field's name in lower case. The fields are static readonly rather than const,
/// so they cannot serve as case labels or attribute arguments.
/// </summary>
public class EEmailsigninStringId
{
  public static readonly string EMAILSIGNIN_BTN_FORGOTPASSWORD = "emailsignin_btn_forgotpassword";
  public static readonly string EMAILSIGNIN_BTN_SIGNIN = "emailsignin_btn_signin";
  public static readonly string EMAILSIGNIN_BUTTON_RESET = "emailsignin_button_reset";
  public static readonly string EMAILSIGNIN_DUMMY_EMAIL = "emailsignin_dummy_email";
  public static readonly string EMAILSIGNIN_ERROR_EMAILFORMAT = "emailsignin_error_emailformat";
  public static readonly string EMAILSIGNIN_ERROR_PASSWORDLENGTH = "emailsignin_error_passwordlength";
  public static readonly string EMAILSIGNIN_FIELD_ENTEREMAIL = "emailsignin_field_enteremail";
  public static readonly string EMAILSIGNIN_FIELD_PASSWORD = "emailsignin_field_password";
  public static readonly string EMAILSIGNIN_POPUP_CHANGEPASSWORD = "emailsignin_popup_changepassword";
  public static readonly string EMAILSIGNIN_POPUP_CONFIRMPASSWORD = "emailsignin_popup_confirmpassword";
  public static readonly string EMAILSIGNIN_POPUP_DESC_WRONGPASSWORD = "emailsignin_popup_desc_wrongpassword";
  public static readonly string EMAILSIGNIN_POPUP_FACEBOOKMESSAGE = "emailsignin_popup_facebookmessage";
  public static readonly string EMAILSIGNIN_POPUP_FACEBOOKTITLE = "emailsignin_popup_facebooktitle";
  public static readonly string EMAILSIGNIN_POPUP_NEWPASSWORD = "emailsignin_popup_newpassword";
  public static readonly string EMAILSIGNIN_POPUP_RESETMESSAGE = "emailsignin_popup_resetmessage";
  public static readonly string EMAILSIGNIN_POPUP_RESETTITLE = "emailsignin_popup_resettitle";
  public static readonly string EMAILSIGNIN_TITLE_CREATEPASSWORD = "emailsignin_title_createpassword";
  public static readonly string EMAILSIGNIN_TITLE_SIGNIN = "emailsignin_title_signin";
  public static readonly string EMAILSIGNIN_TITLE_SUCCESS = "emailsignin_title_success";
  public static readonly string EMAILSIGNIN_TOASTER_CONFIRMACCOUNTCREATION = "emailsignin_toaster_confirmaccountcreation";
  public static readonly string EMAILSIGNIN_TOASTER_NEWPASSSENT = "emailsignin_toaster_newpasssent";

  /// <summary>
  /// Builds a new id on every call. The section is fixed, so a key from another section passed here
  /// is still looked up under EMAILSIGNIN.
  /// </summary>
  public static LocalizationId GetLocalizationId(string aStringId)
  {
    return new LocalizationId()
    {
      sectionName = ELocalizationSection.EMAILSIGNIN,
      stringGuid = aStringId
    };
  }

  /// <summary>
  /// For example, GetString(EMAILSIGNIN_BTN_SIGNIN) looks up stringGuid "emailsignin_btn_signin" in
  /// the EMAILSIGNIN section. What comes back for a missing key is up to LocalizerManager.
  /// </summary>
  public static string GetString(string aStringId)
  {
    return LocalizerManager.Instance.GetString(GetLocalizationId(aStringId));
  }
}
