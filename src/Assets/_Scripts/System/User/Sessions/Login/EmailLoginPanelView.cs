/*
 * View of the email sign-in panel: a single-line email input prefilled with the saved address, an
 * error row, and Cancel and Accept buttons. Each edit trims the text, writes the trimmed text back
 * into the input, and enables Accept only when the text is non-empty. Format checking is left to
 * the controller, which calls DisplayEmailFormatError or HideEmailError. Accept clicks and the
 * Return key both reach the controller only while Accept is enabled.
 */
using UnityEngine;
using System;
using BelmeZa;

[RequireComponent(typeof(EmailLoginPanelController))]
public class EmailLoginPanelView : BaseStandaloneView
{
	#region public vars -------------------------------------------------------
	public UILabel m_TitleLabel;
	public UILabel m_EmailTitleLabel;
	public UILabel m_EmailInputLabel;
	public UIWidget m_EmailErrorBackground;
	public UIWidget m_EmailErrorIcon;
	public UILabel m_EmailErrorLabel;
	public LabelButton m_CancelButton;
	public LabelButton m_AcceptButton;
	#endregion ----------------------------------------------------------------
	
	#region models and input vars ---------------------------------------------
	private EmailLoginPanelModel mModel;
	private UIInput mEmailInputComponent;
	/// <summary>
	/// Trimmed input text, seeded from the model in OnModelReady and replaced on each edit; the
	/// controller reads it through InputEmailAddress.
	/// </summary>
	private string mEmailInputValue;
	#endregion ----------------------------------------------------------------
	
	#region implementations ---------------------------------------------------
	protected override void Destroy()
	{
		
	}
	
	protected override void OnAwake()
	{
		m_EmailInputLabel.maxLineCount = 1;
		mEmailInputComponent = m_EmailInputLabel.GetComponent<UIInput>();
		mEmailInputComponent.onReturnKey = UIInput.OnReturnKey.Submit;
		// Asks for an email-style on-screen keyboard.
		mEmailInputComponent.keyboardType = UIInput.KeyboardType.EmailAddress;
		
		// Placeholder text shown while the field is empty.
		mEmailInputComponent.defaultText = EEmailsigninStringId.GetString(EEmailsigninStringId.EMAILSIGNIN_DUMMY_EMAIL);
	}
	
	protected override void OnStart()
	{
		// Before the model is ready the cached value is still null, so this leaves Accept
		// disabled.
		RefreshAcceptButtonState();
	}
	
	#region common -----------------------------------------------------------------------------
	private EmailLoginPanelController TypedController
	{
		get { return mController as EmailLoginPanelController; }
	}

	protected override void Localize()
	{
		m_TitleLabel.text = EEmailsigninStringId.GetString(EEmailsigninStringId.EMAILSIGNIN_TITLE_SIGNIN);
		m_EmailTitleLabel.text = EEmailsigninStringId.GetString(EEmailsigninStringId.EMAILSIGNIN_FIELD_ENTEREMAIL);

		m_CancelButton.Label.text = EGeneralStringId.GetString(EGeneralStringId.GENERAL_CANCEL);
		m_AcceptButton.Label.text = EEmailsigninStringId.GetString(EEmailsigninStringId.EMAILSIGNIN_BTN_SIGNIN);
	}
	
	public override void OnModelInitialized(BaseModel aModel)
	{
		mModel = aModel as EmailLoginPanelModel;
	}

	public override void OnModelReady(BaseModel aModel)
	{
		// Both the cached value and the field get the saved address, so Accept can be enabled
		// without the user typing.
		mEmailInputValue = mModel.DefaultEmailAddress;
		mEmailInputComponent.value = mModel.DefaultEmailAddress;
		mEmailInputComponent.isSelected = true;
		
		RefreshAcceptButtonState();
	}
	
	public override void OnModelUpdated(BaseModel aModel)
	{

	}
	#endregion ---------------------------------------------------------------------------------
	
	public string InputEmailAddress
	{
		get { return mEmailInputValue; }
	}
	
	public void DisplayEmailFormatError()
	{
		m_EmailErrorBackground.gameObject.SetActive(true);
		m_EmailErrorIcon.gameObject.SetActive(true);
		m_EmailErrorLabel.text = EEmailsigninStringId.GetString(EEmailsigninStringId.EMAILSIGNIN_ERROR_EMAILFORMAT);
	}
	
	public void HideEmailError()
	{
		m_EmailErrorBackground.gameObject.SetActive(false);
		m_EmailErrorIcon.gameObject.SetActive(false);
		m_EmailErrorLabel.text = string.Empty;
	}
	
	#region inputs ------------------------------------------------------------
	protected override void RegisterEvents()
	{
		UIEventListener.Get(m_CancelButton.gameObject).onClick += TypedController.OnCancelButtonClicked;
		UIEventListener.Get(m_AcceptButton.gameObject).onClick += OnAcceptButtonClicked;

		EventDelegate.Add(mEmailInputComponent.onSubmit, OnEmailSubmitted);
		EventDelegate.Add(mEmailInputComponent.onChange, OnEmailTextChanged);
	}

	protected override void UnregisterEvents()
	{
		UIEventListener.Get(m_CancelButton.gameObject).onClick -= TypedController.OnCancelButtonClicked;
		UIEventListener.Get(m_AcceptButton.gameObject).onClick -= OnAcceptButtonClicked;

		EventDelegate.Remove(mEmailInputComponent.onSubmit, OnEmailSubmitted);
		EventDelegate.Remove(mEmailInputComponent.onChange, OnEmailTextChanged);
	}
	
	private void OnAcceptButtonClicked(GameObject aGameObject)
	{
		// The enabled check keeps an empty field from reaching the controller, including through
		// the Return key.
		if (m_AcceptButton.IsEnabled)
			TypedController.OnAcceptButtonClicked(aGameObject);
	}
	
	private void OnEmailSubmitted()
	{
		// Return on an empty field does nothing.
		if (!string.IsNullOrEmpty(mEmailInputValue))
		{
			OnAcceptButtonClicked(m_AcceptButton.gameObject);
		}
	}
	
	private void OnEmailTextChanged()
	{
		mEmailInputValue = mEmailInputComponent.value.Trim();
		mEmailInputComponent.value = mEmailInputValue;
		
		RefreshAcceptButtonState();
	}
	#endregion ---------------------------------------------------------------
	
	private void RefreshAcceptButtonState()
	{
		// Only emptiness is checked here; the format is checked by the controller on Accept.
		m_AcceptButton.IsEnabled = !string.IsNullOrEmpty(mEmailInputValue);
	}
	#endregion ----------------------------------------------------------------
}
