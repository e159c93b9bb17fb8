/*
 * View of the password-creation panel: two masked single-line inputs for the new password and its
 * confirmation, each with valid and error icons, plus Cancel and Accept buttons. Each edit in
 * either field re-reads both trimmed values and checks them against the minimum length. Accept is
 * enabled only when both pass and match, and the icons are then refreshed. Cancel goes straight to
 * the controller. Accept clicks and the Return key pass through OnAcceptButtonClicked, which
 * forwards only while the button is enabled. The controller then reads InputPassword and may call
 * DisplayPasswordLengthError.
 */
using UnityEngine;
using System;
using BelmeZa;

[RequireComponent(typeof(CreatePasswordLoginPanelController))]
public class CreatePasswordLoginPanelView : BaseStandaloneView
{
	#region public vars -------------------------------------------------------
	public UILabel m_TitleLabel;
	public UILabel m_PasswordTitleLabel;
	public UILabel m_PasswordInputLabel;
	public UIWidget m_PasswordErrorBackground;
	public UIWidget m_PasswordSuccessIcon;
	public UIWidget m_PasswordErrorIcon;
	public UILabel m_PasswordErrorLabel;
	public UILabel m_ConfirmPasswordTitleLabel;
	public UILabel m_ConfirmPasswordInputLabel;
	public UIWidget m_ConfirmPasswordErrorBackground;
	public UIWidget m_ConfirmPasswordSuccessIcon;
	public UIWidget m_ConfirmPasswordErrorIcon;
	public UILabel m_ConfirmPasswordErrorLabel;
	public LabelButton m_CancelButton;
	public LabelButton m_AcceptButton;
	#endregion ----------------------------------------------------------------
	
	#region models and input vars ---------------------------------------------
	/// <summary>
	/// Marker inside localized strings that is replaced by the minimum length; with a minimum of 8,
	/// every "[x]" becomes "8".
	/// </summary>
	private const string MINIMUM_LENGTH_REPLACEMENT_TAG =	"[x]";
	/// <summary>
	/// Copied from LoginConfig in OnModelInitialized and used for the title and for the live
	/// validity checks.
	/// </summary>
	private int mMinimumPasswordLength;
	private int mMaximumPasswordLength;
	private CreatePasswordLoginPanelModel mModel;
	
	private SlingoUIInput mPasswordInputComponent;
	private SlingoUIInput mConfirmPasswordInputComponent;
	
	/// <summary>
	/// Trimmed copies of the two fields, refreshed on every edit by the Check methods.
	/// </summary>
	private string mInputPassword;
	private string mInputConfirmPassword;
	
	/// <summary>
	/// Both are false until the first edit, so both fields start in the error state once visuals
	/// are updated.
	/// </summary>
	private bool mIsInputValid;
	private bool mIsInputConfirmValid;
	#endregion ----------------------------------------------------------------
	
	#region implementations ---------------------------------------------------
	protected override void Destroy()
	{
		
	}
	
	protected override void OnAwake()
	{
		// input of password characteristics
		mPasswordInputComponent = m_PasswordInputLabel.GetComponent<SlingoUIInput>();
		// Password input type masks the typed characters.
		mPasswordInputComponent.inputType = UIInput.InputType.Password;
		mPasswordInputComponent.defaultText = string.Empty;
		// Return fires onSubmit, which is routed to OnPasswordSubmitted and reaches Accept only if
		// the field is non-empty.
		mPasswordInputComponent.onReturnKey = UIInput.OnReturnKey.Submit;
		
		// input of password confirmation characteristics
		mConfirmPasswordInputComponent = m_ConfirmPasswordInputLabel.GetComponent<SlingoUIInput>();
		mConfirmPasswordInputComponent.inputType = UIInput.InputType.Password;
		mConfirmPasswordInputComponent.characterLimit = mMaximumPasswordLength;
		mConfirmPasswordInputComponent.defaultText = string.Empty;
		mConfirmPasswordInputComponent.onReturnKey = UIInput.OnReturnKey.Submit;
		
		// max line
		m_PasswordInputLabel.maxLineCount = 1;
		m_ConfirmPasswordInputLabel.maxLineCount = 1;
	}
	
	protected override void OnStart()
	{
		// Nothing has been validated yet, so Accept starts disabled.
		m_AcceptButton.IsEnabled = false;
	}
	
	public string InputPassword
	{ 
		get { return mInputPassword; }
	}
	
	#region common -----------------------------------------------------------------------------
	private CreatePasswordLoginPanelController TypedController
	{
		get { return mController as CreatePasswordLoginPanelController; }
	}

	protected override void Localize()
	{
		m_TitleLabel.text = EEmailsigninStringId.GetString(EEmailsigninStringId.EMAILSIGNIN_TITLE_CREATEPASSWORD);
		
		string passwordTitle = EEmailsigninStringId.GetString(EEmailsigninStringId.EMAILSIGNIN_POPUP_NEWPASSWORD);
		// For example, a title containing "[x]" with a minimum of 6 shows "6" in its place.
		passwordTitle = passwordTitle.Replace (MINIMUM_LENGTH_REPLACEMENT_TAG, mMinimumPasswordLength.ToString());
		m_PasswordTitleLabel.text = passwordTitle;
		
		m_ConfirmPasswordTitleLabel.text = EEmailsigninStringId.GetString(EEmailsigninStringId.EMAILSIGNIN_POPUP_CONFIRMPASSWORD);

		m_CancelButton.Label.text = EGeneralStringId.GetString(EGeneralStringId.GENERAL_CANCEL);
		m_AcceptButton.Label.text = EGeneralStringId.GetString(EGeneralStringId.GENERAL_ACCEPT);
	}
	
	public override void OnModelInitialized(BaseModel aModel)
	{
		mModel = aModel as CreatePasswordLoginPanelModel;
		
		// The view reads the same LoginConfig template as the model on its own, instead of taking
		// the limits from the model.
		com.garrarel.slingo.templates.LoginConfig loginConfig = allalor.common.patterns.Singleton<com.garrarel.snowstorm.template.TemplateManager>.Instance.GetFirstTemplate<com.garrarel.slingo.templates.LoginConfig>();
		mMinimumPasswordLength = loginConfig.minimalPasswordLength;
		mMaximumPasswordLength = loginConfig.maximalPasswordLength;
	}

	public override void OnModelReady(BaseModel aModel)
	{
		// The character limits are applied once the limits have been read. Selecting the password
		// field puts the input focus there first.
		mPasswordInputComponent.characterLimit = mMaximumPasswordLength;
		mPasswordInputComponent.isSelected = true;
		
		mConfirmPasswordInputComponent.characterLimit = mMaximumPasswordLength;
	}
	
	public override void OnModelUpdated(BaseModel aModel)
	{

	}
	#endregion ---------------------------------------------------------------------------------
	
	public void DisplayPasswordLengthError()
	{
		m_PasswordErrorBackground.gameObject.SetActive(true);
		m_PasswordErrorIcon.gameObject.SetActive(true);
		
		string error = EEmailsigninStringId.GetString(EEmailsigninStringId.EMAILSIGNIN_ERROR_PASSWORDLENGTH);
		// The message uses the model's minimum, which comes from the same LoginConfig as the
		// view's copy.
		error = error.Replace(MINIMUM_LENGTH_REPLACEMENT_TAG, mModel.MinimumPasswordLength.ToString());
		
		m_PasswordErrorLabel.text = error;
	}
	
	public void HidePasswordError()
	{
		m_PasswordErrorBackground.gameObject.SetActive(false);
		m_PasswordErrorIcon.gameObject.SetActive(false);
		
		m_PasswordErrorLabel.text = string.Empty;
	}
	
	#region inputs ------------------------------------------------------------
	protected override void RegisterEvents()
	{
		UIEventListener.Get(m_CancelButton.gameObject).onClick += TypedController.OnCancelButtonClicked;
		// Cancel goes straight to the controller, while Accept goes through the view's
		// enabled-state guard.
		UIEventListener.Get(m_AcceptButton.gameObject).onClick += OnAcceptButtonClicked;
		
		EventDelegate.Add(mPasswordInputComponent.onChange, OnPasswordTextChanged);
		EventDelegate.Add(mPasswordInputComponent.onSubmit, OnPasswordSubmitted);
		
		// Both fields share one change handler, so editing the password also re-checks whether the
		// confirmation still matches.
		EventDelegate.Add(mConfirmPasswordInputComponent.onChange, OnPasswordTextChanged);
		EventDelegate.Add(mConfirmPasswordInputComponent.onSubmit, OnConfirmPasswordSubmitted);
	}

	protected override void UnregisterEvents()
	{
		if (m_CancelButton != null)
			UIEventListener.Get(m_CancelButton.gameObject).onClick -= TypedController.OnCancelButtonClicked;
		
		if (m_AcceptButton != null)
			UIEventListener.Get(m_AcceptButton.gameObject).onClick -= OnAcceptButtonClicked;
		
		EventDelegate.Remove(mPasswordInputComponent.onChange, OnPasswordTextChanged);
		EventDelegate.Remove(mPasswordInputComponent.onSubmit, OnPasswordSubmitted);
		
		EventDelegate.Remove(mConfirmPasswordInputComponent.onChange, OnPasswordTextChanged);
		EventDelegate.Remove(mConfirmPasswordInputComponent.onSubmit, OnConfirmPasswordSubmitted);
	}
	
	private void OnAcceptButtonClicked(GameObject aGameObject)
	{
		// This guard also covers Return-key submits, so an invalid or mismatched pair never
		// reaches the controller.
		if (m_AcceptButton.IsEnabled)
			TypedController.OnAcceptButtonClicked(aGameObject);
	}
	
	private void OnPasswordTextChanged()
	{
		// Order matters: CheckInputValidity refreshes mInputPassword before CheckConfirmValidity
		// compares against it; otherwise the comparison would use the previous password.
		CheckInputValidity();
		CheckConfirmValidity();
		RefreshAcceptButtonState();
		UpdateValidationVisual();
	}
	
	private void OnPasswordSubmitted()
	{
		// Uses the cached trimmed value from the last edit, not the live field text.
		if (!string.IsNullOrEmpty(mInputPassword))
		{
			OnAcceptButtonClicked(m_AcceptButton.gameObject);
		}
	}
	
	private void OnConfirmPasswordSubmitted()
	{
		if (!string.IsNullOrEmpty(mInputConfirmPassword))
		{
			OnAcceptButtonClicked(m_AcceptButton.gameObject);
		}
	}
	#endregion ---------------------------------------------------------------
	
	private void CheckInputValidity()
	{
		// Trimmed before measuring, so "  secret1 " counts as "secret1" with length 7.
		mInputPassword = mPasswordInputComponent.value.Trim();
		mIsInputValid = mInputPassword.Length >= mMinimumPasswordLength;
	}
	
	private void CheckConfirmValidity()
	{
		mInputConfirmPassword = mConfirmPasswordInputComponent.value.Trim();
		// With a minimum of 6, a password of "abcdef" and a confirmation of "abcdef" pass; a
		// confirmation of "abcdeg" or "abc" fails.
		mIsInputConfirmValid =	mInputConfirmPassword.Length >= mMinimumPasswordLength &&
								mInputConfirmPassword == mInputPassword;
	}
	
	private void UpdateValidationVisual()
	{
		// Each field shows either its error pair or its success icon, never both. While only the
		// password has been typed, the empty confirmation shows its error.
		m_PasswordErrorBackground.gameObject.SetActive(!mIsInputValid);
		m_PasswordErrorIcon.gameObject.SetActive(!mIsInputValid);
		m_PasswordSuccessIcon.gameObject.SetActive(mIsInputValid);
		
		m_ConfirmPasswordErrorBackground.gameObject.SetActive(!mIsInputConfirmValid);
		m_ConfirmPasswordErrorIcon.gameObject.SetActive(!mIsInputConfirmValid);
		m_ConfirmPasswordSuccessIcon.gameObject.SetActive(mIsInputConfirmValid);
	}
	
	private void RefreshAcceptButtonState()
	{
		// Accept is enabled only when both fields pass their length check and the confirmation
		// matches.
		m_AcceptButton.IsEnabled = mIsInputValid && mIsInputConfirmValid;
	}
	#endregion ----------------------------------------------------------------
}
