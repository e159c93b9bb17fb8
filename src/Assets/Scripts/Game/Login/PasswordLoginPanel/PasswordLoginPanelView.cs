/*
 * Password entry view of the login panel: it sets up the input as a single-line masked field,
 * keeps a trimmed copy of the text, and enables the Accept button only while that copy is
 * non-empty. Cancel and forgot-password clicks go straight to the controller, while Accept clicks
 * and the Return key pass an enabled check first. The model reference arrives in
 * OnModelInitialized. OnModelReady uses it to cap input length, and the length error uses it to
 * fill in the minimum. The error background and icon are shown or hidden together, while each
 * display method sets the error label text.
 */
using UnityEngine;

[RequireComponent(typeof(PasswordLoginPanelController))]
public class PasswordLoginPanelView : BaseStandaloneView {
    // Editor gameObject references -----------------------
    public UILabel m_TitleLabel;
    public UILabel m_PasswordTitleLabel;
    public UILabel m_PasswordInputLabel;
    public UIWidget m_PasswordErrorBackground;
    public UIWidget m_PasswordErrorIcon;
    public UILabel m_PasswordErrorLabel;
    public LabelButton m_ForgotPasswordButton;
    public LabelButton m_CancelButton;
    public LabelButton m_AcceptButton;

    // Attributes --------------------------------------------
    private PasswordLoginPanelModel mModel;
    private SlingoUIInput mPasswordInputComponent;
    private string mInputPassword;
    
    // Constants --------------------------------------------
    /// <summary>
    /// The tag that would be replaced by the minimum password length.
    /// </summary>
    private const string MINIMUM_LENGTH_REPLACEMENT_TAG = "[x]";
    
    #region Creation & Destruction
    protected override void Destroy() {
        // nothing to do
    }

    protected override void OnAwake() {
        // labels are always single line
        m_PasswordInputLabel.maxLineCount = 1;

        // initialize the input component
        mPasswordInputComponent = m_PasswordInputLabel.GetComponent<SlingoUIInput>();
        // Masks typed characters; the empty default text leaves the field blank until the user
        // types.
        mPasswordInputComponent.inputType = UIInput.InputType.Password;
        mPasswordInputComponent.defaultText = string.Empty;
        // Return raises onSubmit, which OnPasswordSubmitted sends down the same path as an Accept
        // click.
        mPasswordInputComponent.onReturnKey = UIInput.OnReturnKey.Submit;
    }

    protected override void OnStart() {
        // accept button is disabled by default until a word 
        // is inside the text input
        m_AcceptButton.IsEnabled = false;
    }
    #endregion

    #region Properties
    public string InputPassword {
        get { return mInputPassword; }
    }
    
    private PasswordLoginPanelController TypedController {
        get { return mController as PasswordLoginPanelController; }
    }
    #endregion

    // Updates the View properties according to the loaded model properties.
    #region Display
    protected override void Localize() {
        m_TitleLabel.text = EEmailsigninStringId.GetString(EEmailsigninStringId.EMAILSIGNIN_TITLE_SIGNIN);
        m_PasswordTitleLabel.text = EEmailsigninStringId.GetString(EEmailsigninStringId.EMAILSIGNIN_FIELD_PASSWORD);
        m_ForgotPasswordButton.Label.text = EEmailsigninStringId.GetString(EEmailsigninStringId.EMAILSIGNIN_BTN_FORGOTPASSWORD);
        m_CancelButton.Label.text = EGeneralStringId.GetString(EGeneralStringId.GENERAL_CANCEL);
        m_AcceptButton.Label.text = EGeneralStringId.GetString(EGeneralStringId.GENERAL_ACCEPT);
    }

    public override void OnModelInitialized(BaseModel aModel) {
        // Stored for OnModelReady and the length error, which both read its limits.
        mModel = aModel as PasswordLoginPanelModel;
    }

    public override void OnModelReady(BaseModel aModel) {
        // The maximum length is enforced by the input itself, not by the model's validity check.
        mPasswordInputComponent.characterLimit = mModel.MaximalPasswordLength;
        // Gives the field focus once its limit is in place.
        mPasswordInputComponent.isSelected = true;
    }

    public override void OnModelUpdated(BaseModel aModel) {
        // nothing to do
    }
    #endregion

    #region Password Error Message
    /// <summary>
    /// Displays the invalid password length error.
    /// </summary>
    public void DisplayPasswordLengthError() {
        m_PasswordErrorBackground.gameObject.SetActive(true);
        m_PasswordErrorIcon.gameObject.SetActive(true);

        string errorString = EEmailsigninStringId.GetString(EEmailsigninStringId.EMAILSIGNIN_ERROR_PASSWORDLENGTH);
        // Each "[x]" tag in the localized text is replaced by the minimum, so with a minimum of 6
        // the tag reads 6.
        errorString = errorString.Replace(MINIMUM_LENGTH_REPLACEMENT_TAG, mModel.MinimumPasswordLength.ToString());
        m_PasswordErrorLabel.text = errorString;
    }

    /// <summary>
    /// Displays the password mismatch error.
    /// </summary>
    public void DisplayPasswordMismatchError() {
        m_PasswordErrorBackground.gameObject.SetActive(true);
        m_PasswordErrorIcon.gameObject.SetActive(true);
        m_PasswordErrorLabel.text = EEmailsigninStringId.GetString(EEmailsigninStringId.EMAILSIGNIN_POPUP_DESC_WRONGPASSWORD);
    }
    
    /// <summary>
    /// Hides the password error.
    /// </summary>
    public void HidePasswordError() {
        m_PasswordErrorBackground.gameObject.SetActive(false);
        m_PasswordErrorIcon.gameObject.SetActive(false);
        m_PasswordErrorLabel.text = string.Empty;
    }
    #endregion

    #region Event Handling
    protected override void RegisterEvents() {
        // Cancel and forgot-password go straight to the controller; Accept goes through the view's
        // own handler so that its enabled state is checked.
        UIEventListener.Get(m_CancelButton.gameObject).onClick += TypedController.OnCancelButtonClicked;
        UIEventListener.Get(m_AcceptButton.gameObject).onClick += OnAcceptButtonClicked;
        UIEventListener.Get(m_ForgotPasswordButton.gameObject).onClick += TypedController.OnForgotPasswordButtonClicked;

        // onChange keeps the trimmed copy and the button state in step with every edit.
        EventDelegate.Add(mPasswordInputComponent.onChange, OnPasswordTextChanged);
        EventDelegate.Add(mPasswordInputComponent.onSubmit, OnPasswordSubmitted);
    }

    protected override void UnregisterEvents() {
        // Removes the same delegates that RegisterEvents added, so callbacks do not pile up when
        // events are registered again.
        UIEventListener.Get(m_CancelButton.gameObject).onClick -= TypedController.OnCancelButtonClicked;
        UIEventListener.Get(m_AcceptButton.gameObject).onClick -= OnAcceptButtonClicked;
        UIEventListener.Get(m_ForgotPasswordButton.gameObject).onClick -= TypedController.OnForgotPasswordButtonClicked;

        EventDelegate.Remove(mPasswordInputComponent.onChange, OnPasswordTextChanged);
        EventDelegate.Remove(mPasswordInputComponent.onSubmit, OnPasswordSubmitted);
    }
    
    #region UI events callbacks

    /// <summary>
    /// Called when the accept button is clicked.
    /// Forwards the click to the controller only if the button is enabled.
    /// </summary>
    /// <param name="aGameObject">A game object.</param>
    private void OnAcceptButtonClicked(GameObject aGameObject) {
        // Clicks on a disabled button are ignored, so empty input never reaches the controller.
        if (m_AcceptButton.IsEnabled) {
            TypedController.OnAcceptButtonClicked(aGameObject);
        }
    }

    private void OnPasswordTextChanged() {
        // Surrounding whitespace is dropped, so input made only of spaces leaves an empty string
        // and disables Accept.
        mInputPassword = mPasswordInputComponent.value.Trim();
        RefreshAcceptButtonState();
    }
    
    private void OnPasswordSubmitted() {
        // Before the first edit the copy is null, so Return does nothing until some text has been
        // entered.
        if (!string.IsNullOrEmpty(mInputPassword)) {
            OnAcceptButtonClicked(m_AcceptButton.gameObject);
        }
    }
    #endregion
    #endregion

    /// <summary>
    /// Refreshes the Accept button state.
    /// Enabled only if a password has been entered.
    /// </summary>
    private void RefreshAcceptButtonState() {
        // Any non-empty trimmed text enables the button; length limits are checked only after
        // Accept.
        m_AcceptButton.IsEnabled = !string.IsNullOrEmpty(mInputPassword);
    }
}
