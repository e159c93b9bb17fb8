/*
 * Collects a new password twice and only lets the user accept once both entries pass. Length
 * limits come from the LoginConfig template in OnModelInitialized; OnStart turns both labels'
 * UIInput components into single-line password fields capped at the maximum and disables the okay
 * button. Every edit of either field reruns the same four steps: validate the first entry,
 * validate the confirmation, set the okay button, and update the right and wrong markers. Okay
 * clicks and return-key submits both go through OnOkayButtonClicked, which passes on to
 * ChangePasswordPopupController only while the button is enabled; the controller then reads the
 * trimmed password from InputLabelText.
 */
using UnityEngine;

using com.garrarel.snowstorm.template;
using com.garrarel.slingo.templates;

using allalor.common.patterns;

/// <summary>
/// ChangePassword popup view.
/// Listens for an EPopupState and slides the popup into the required position.
/// </summary>
[RequireComponent(typeof(ChangePasswordPopupController))]
public class ChangePasswordPopupView : PopupSlideView
{
	#region Exposed

    public  UILabel     m_TitleLabel                    = null;
    public  UILabel     m_InputTitleLabel               = null;
    public  UILabel     m_InputLabel                    = null;
    public  UIWidget    m_InputBackgroundWrong          = null;
    public  UIWidget    m_InputIconRight                = null;
    public  UIWidget    m_InputIconWrong                = null;
    public  UILabel     m_InputConfirmTitleLabel        = null;
    public  UILabel     m_InputConfirmLabel             = null;
    public  UIWidget    m_InputConfirmBackgroundWrong   = null;
    public  UIWidget    m_InputConfirmIconRight         = null;
    public  UIWidget    m_InputConfirmIconWrong         = null;
    public  LabelButton m_CancelButton                  = null;
    public  LabelButton m_OkayButton                    = null;

	#endregion

	#region Non-exposed

    /// <summary>
    /// Placeholder in the localized new-password title that Localize swaps for the minimum length.
    /// </summary>
    private const string MINIMUM_LENGTH_REPLACEMENT_TAG = "[x]";

	/// <summary>
	/// Both limits stay 0 until OnModelInitialized reads them from the template.
	/// </summary>
	private int mMinimumPasswordLength				    = 0;
	private int mMaximumPasswordLength				    = 0;

	private UIInput mInputComponent						= null;
	private UIInput mInputConfirmComponent				= null;

	private string mInputValue							= null;
	private string mInputConfirmValue					= null;

	private bool mIsInputValid							= false;
	private bool mIsInputConfirmValid					= false;

	#endregion

	#region StandaloneView Impl

	protected override void Destroy() 
	{

	}

	public override void OnModelInitialized(BaseModel aModel)
	{
		base.OnModelInitialized(aModel);

		LoginConfig aLoginConfigTemplate = ((Singleton<TemplateManager>.Instance)).GetFirstTemplate<LoginConfig>();
		mMinimumPasswordLength = aLoginConfigTemplate.minimalPasswordLength;
		mMaximumPasswordLength = aLoginConfigTemplate.maximalPasswordLength;
	}

	protected override void OnStart()
	{
		mInputComponent = m_InputLabel.GetComponent<UIInput>();
		mInputComponent.inputType = UIInput.InputType.Password;
		// The maximum is enforced by the input's character limit, not by CheckInputValidity, and
		// it uses whatever mMaximumPasswordLength holds when OnStart runs.
		mInputComponent.characterLimit = mMaximumPasswordLength;
		mInputComponent.defaultText = string.Empty;
		// Submit makes the return key fire onSubmit, which is routed to the okay handler.
		mInputComponent.onReturnKey = UIInput.OnReturnKey.Submit;

		mInputConfirmComponent = m_InputConfirmLabel.GetComponent<UIInput>();
		mInputConfirmComponent.inputType = UIInput.InputType.Password;
		mInputConfirmComponent.characterLimit = mMaximumPasswordLength;
		mInputConfirmComponent.defaultText = string.Empty;
		mInputConfirmComponent.onReturnKey = UIInput.OnReturnKey.Submit;

		m_InputLabel.maxLineCount = 1;
		m_InputConfirmLabel.maxLineCount = 1;

		// Starting disabled means nothing can be accepted until a change event has validated both
		// fields.
		m_OkayButton.IsEnabled = false;
	}

	/// <summary>
	/// Holds the trimmed first entry, or null before the first change event; because the okay
	/// button needs a validated entry, the controller receives a trimmed value.
	/// </summary>
	public string InputLabelText
	{
		get{ return mInputValue; }
	}

	private ChangePasswordPopupController TypedController
	{
		get { return mController as ChangePasswordPopupController; }
	}

	protected override void Localize()
	{		
		m_TitleLabel.text						= EEmailsigninStringId.GetString ( EEmailsigninStringId.EMAILSIGNIN_POPUP_CHANGEPASSWORD	);
		m_InputConfirmTitleLabel.text			= EEmailsigninStringId.GetString ( EEmailsigninStringId.EMAILSIGNIN_POPUP_CONFIRMPASSWORD	);

		string inputTitle = EEmailsigninStringId.GetString(EEmailsigninStringId.EMAILSIGNIN_POPUP_NEWPASSWORD);
		// With a minimum of 6, a title containing [x] shows 6 in its place.
		inputTitle = inputTitle.Replace(MINIMUM_LENGTH_REPLACEMENT_TAG, mMinimumPasswordLength.ToString());
		m_InputTitleLabel.text = inputTitle;
		
		m_CancelButton.Label.text				= EGeneralStringId.GetString(EGeneralStringId.GENERAL_CANCEL);
		m_OkayButton.Label.text					= EGeneralStringId.GetString(EGeneralStringId.GENERAL_ACCEPT);
	}
	#endregion

	#region Events

	protected override void RegisterEvents()
	{
		// Buttons
		UIEventListener.Get(m_CancelButton.gameObject).onClick += OnCancelButtonClicked;
		UIEventListener.Get(m_OkayButton.gameObject).onClick += OnOkayButtonClicked;
		
		// These use the UIInput components assigned in OnStart, so registration needs OnStart to
		// have run.
		EventDelegate.Add(mInputComponent.onChange,		OnPasswordTextChanged);
		EventDelegate.Add(mInputComponent.onSubmit, OnPasswordSubmitted);

		EventDelegate.Add(mInputConfirmComponent.onChange,		OnPasswordRepeatTextChanged);
		EventDelegate.Add(mInputConfirmComponent.onSubmit, OnPasswordRepeatSubmitted);
	}

	protected override void UnregisterEvents()
	{
		UIEventListener.Get(m_CancelButton.gameObject).onClick -= OnCancelButtonClicked;
		UIEventListener.Get(m_OkayButton.gameObject).onClick -= OnOkayButtonClicked;
				
		EventDelegate.Remove(mInputComponent.onChange,		OnPasswordTextChanged);
		EventDelegate.Remove(mInputComponent.onSubmit, OnPasswordSubmitted);

		EventDelegate.Remove(mInputConfirmComponent.onChange,		OnPasswordRepeatTextChanged);
		EventDelegate.Remove(mInputConfirmComponent.onSubmit, OnPasswordRepeatSubmitted);
	}
	#endregion

	#region Buttons

	private void OnOkayButtonClicked(GameObject aGameObject)
	{
		if(m_OkayButton.IsEnabled)
		{
			TypedController.OnOkayButtonClicked();
		}
	}

	private void OnCancelButtonClicked(GameObject aGameObject)
	{
		TypedController.OnCancelButtonClicked();
	}
	#endregion

    #region Inputs

    private void OnPasswordTextChanged()
    {
        CheckInputValidity();
        CheckConfirmValidity();
        UpdateAcceptButtonState();
        UpdateValidationVisual();
    }

    /// <summary>
    /// Identical to OnPasswordTextChanged because the confirmation's state depends on the first
    /// entry, so an edit to either field must recheck both.
    /// </summary>
    private void OnPasswordRepeatTextChanged()
    {
        CheckInputValidity();
        CheckConfirmValidity();
        UpdateAcceptButtonState();
        UpdateValidationVisual();
    }

	private void OnPasswordSubmitted()
	{
		// Submitting routes through the same enabled check as a click, so the return key cannot
		// skip validation.
		OnOkayButtonClicked(m_OkayButton.gameObject);
	}

	private void OnPasswordRepeatSubmitted()
	{
		OnOkayButtonClicked(m_OkayButton.gameObject);
	}

    /// <summary>
    /// The value is trimmed before checking: with a minimum of 6, "abc12 " trims to "abc12", length
    /// 5, and is invalid.
    /// </summary>
    private void CheckInputValidity()
    {
        mInputValue = mInputComponent.value.Trim();
        mIsInputValid = mInputValue.Length >= mMinimumPasswordLength;
    }

    /// <summary>
    /// The confirmation is valid only if the first entry is valid and the two trimmed strings match
    /// exactly, so "abcdef1" and " abcdef1" count as equal.
    /// </summary>
    private void CheckConfirmValidity()
    {
        mInputConfirmValue = mInputConfirmComponent.value.Trim();
        mIsInputConfirmValid = mIsInputValid;

        if(mIsInputConfirmValid)
        {
            mIsInputConfirmValid = mInputValue == mInputConfirmValue;
        }
    }

    private void UpdateAcceptButtonState()
    {
        m_OkayButton.IsEnabled = mIsInputValid && mIsInputConfirmValid;
    }

    private void UpdateValidationVisual()
    {
        // An invalid entry, including an empty one, shows the wrong background and icon and hides
        // the right icon; a valid one does the reverse.
        m_InputBackgroundWrong.gameObject.SetActive(!mIsInputValid);
        m_InputIconWrong.gameObject.SetActive(!mIsInputValid);
        m_InputIconRight.gameObject.SetActive(mIsInputValid);


        m_InputConfirmBackgroundWrong.gameObject.SetActive(!mIsInputConfirmValid);
        m_InputConfirmIconWrong.gameObject.SetActive(!mIsInputConfirmValid);
        m_InputConfirmIconRight.gameObject.SetActive(mIsInputConfirmValid);

    }
    #endregion
}
