/*
 * Drives the login screen: it reacts to the Facebook and email buttons, walks the user through the
 * email panels and confirmation popups, runs a LoginProcessor and then a
 * RequiredAccountDataFetcher, and finally opens the tutorial slide-in or the lobby. Email steps
 * come back as EEmailLoginStatus values, raised both by LoginModel's server callbacks and by the
 * three panels, and all land in one switch that shows or hides panels and starts the next request.
 * The model keeps the chosen email address and password between steps. Each wait on the server is
 * bracketed by ShowWaiter and HideWaiter, which only set flags that Update applies once per frame.
 * OnStart must run before any login, since it creates the processor and fetcher and may start a
 * saved automatic login at once.
 */
using System;
using BelmeZa;
using UnityEngine;

public class LoginController : BaseController {
    /* ########################### FIELDS ########################### */
    /* ------------------------- Public ------------------------- */
    public EmailLoginPanelController	m_EmailLoginPanel;
    public CreatePasswordLoginPanelController m_CreatePasswordLoginPanel;
    public PasswordLoginPanelController	m_PasswordLoginPanel;
    /// <summary>
    /// Shown together with the password panel after a successful password reset.
    /// </summary>
    public LoginToaster					m_LoginToaster;
    /* ------------------------- Private ------------------------ */
    // Process
    private Boolean						mIsInLoginProcess				= false;
    /// <summary>
    /// Created in OnStart and set back to null in Destroy, so it is null before the controller
    /// starts and after it is destroyed.
    /// </summary>
    private LoginProcessor				mLoginProcessor 				= null;
    private RequiredAccountDataFetcher	mRequiredAccountDataFetcher 	= null;
    // Waiter
    private Boolean						mIsWaiterRequested				= false;
    private Boolean						mIsWaiterModified				= false;
    private Boolean						mIsWaiterDisplayed				= false;

    /* ########################### CONVENTIONAL UNITY METHODS ########################### */
    protected override void Destroy() {
        // Events
        TypedModel.OnEmailLoginStatusUpdated -= OnEmailLoginStatusUpdated;
        // Panels and model are unhooked alongside the helpers below, matching the subscriptions
        // made in OnStart and CreateModel, so none of them keeps a handler of this destroyed
        // controller.
        m_EmailLoginPanel.OnEmailLoginStatusUpdated -= OnEmailLoginStatusUpdated;
        m_PasswordLoginPanel.OnEmailLoginStatusUpdated -= OnEmailLoginStatusUpdated;
        m_CreatePasswordLoginPanel.OnEmailLoginStatusUpdated -= OnEmailLoginStatusUpdated;

        // Login process
        if(mLoginProcessor != null) {
            // Both helpers are created only in OnStart, so they are null-checked in case the
            // controller is destroyed before it started.
            mLoginProcessor.OnLoginProcessComplete -= OnLoginProcessComplete;
            mLoginProcessor.Destroy();
            mLoginProcessor = null;
        }

        // Required account data
        if(mRequiredAccountDataFetcher != null) {
            mRequiredAccountDataFetcher.OnProcessCompleted -= OnRequiredAccountDataFetched;
            mRequiredAccountDataFetcher.Destroy();
            mRequiredAccountDataFetcher = null;
        }
    }

    protected override void OnStart() {
        MonoSingleton<BackgroundManager>.Instance.RemoveBackgrounds();
        MonoSingleton<BackgroundManager>.Instance.DisplayBackground(EScreens.Background.MainBackgroundScreen);

        // Reset music to login
        if (TypedModel.IsFirstAccessToLogin)
        {
            AudioObject musicObject = AudioController.GetCurrentMusic();
            float currentTime = musicObject.audioTime;
            // On the first login screen of the run the menu loop is played again; on later visits
            // it is started only when not already playing, so returning to login keeps the running
            // music.
            AudioController.PlayMusic(ESoundId.MenuLoop.ToString());
        }
        else if(AudioController.IsPlaying(ESoundId.MenuLoop.ToString()) == false)
        {
            AudioController.PlayMusic(ESoundId.MenuLoop.ToString());
        }

        // Initialize events
        m_EmailLoginPanel.OnEmailLoginStatusUpdated += OnEmailLoginStatusUpdated;
        // Each panel is subscribed and then hidden, so the screen opens with no panel showing;
        // panel events share the same switch as the model's.
        m_EmailLoginPanel.Hide();

        m_PasswordLoginPanel.OnEmailLoginStatusUpdated += OnEmailLoginStatusUpdated;
        m_PasswordLoginPanel.Hide();

        m_CreatePasswordLoginPanel.OnEmailLoginStatusUpdated += OnEmailLoginStatusUpdated;
        m_CreatePasswordLoginPanel.Hide();

        // Initialize login process
        mLoginProcessor = new LoginProcessor();
        mLoginProcessor.OnLoginProcessComplete += OnLoginProcessComplete;

        // The fetcher is started only after a successful login, in FetchRequiredAccountData.
        mRequiredAccountDataFetcher = new RequiredAccountDataFetcher();
        mRequiredAccountDataFetcher.OnProcessCompleted += OnRequiredAccountDataFetched;

        // Pre-loads a popaganda advert
        MonoSingleton<AdModule>.Instance.AdMob.PreloadInterstitial(EAdMobRequestType.DailyRewardClaim);

        // Check if this access is from an automated login saving
        CheckForAutomatedLogin();
    }

    /// <summary>
    /// Back closes the innermost panel first: password, then create-password, then email. The first
    /// Hide that returns true consumes the action; false is returned when none did, leaving the
    /// back action to the caller.
    /// </summary>
    public override Boolean ExecuteBackAction() {
        if(m_PasswordLoginPanel.Hide()) {
            return true;
        }
        if(m_CreatePasswordLoginPanel.Hide()) {
            return true;
        }
        if(m_EmailLoginPanel.Hide()) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Applies the latest waiter wish once per frame, only when it changed, and calls WaiterManager
    /// only when the wish differs from Displayed, so repeated ShowWaiter calls never display the
    /// waiter twice.
    /// </summary>
    private void Update() {
        if(mIsWaiterModified) {
            if(mIsWaiterDisplayed) {
                if(mIsWaiterRequested == false) {
                    MonoSingleton<WaiterManager>.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);
                    mIsWaiterDisplayed = false;
                }
            } else {
                if(mIsWaiterRequested) {
                    MonoSingleton<WaiterManager>.Instance.DisplayWaiter(EScreens.Waiter.BasicWaiter);
                    mIsWaiterDisplayed = true;
                }
            }
            // Cleared after applying so later frames do nothing until another Show or Hide
            // request.
            mIsWaiterModified = false;
        }
    }

    /* ########################### ABSTRACT METHODS IMPLEMENTATIONS ########################### */
    protected override void CreateModel() {
        // The controller subscribes to the model here, at creation, rather than in OnStart;
        // Destroy removes it through TypedModel.
        var model = new LoginModel();
        model.OnEmailLoginStatusUpdated += OnEmailLoginStatusUpdated;
        mModel = model;
    }

    /* ########################### CONVENIENCE ########################### */
    private LoginView TypedView {
        get {
            return mView as LoginView;
        }
    }

    /// <summary>
    /// Returns null when mModel is not a LoginModel, since the as cast does not throw.
    /// </summary>
    private LoginModel TypedModel {
        get {
            return mModel as LoginModel;
        }
    }

    /* ########################### EVENTS ########################### */
    // UI events
    public void OnFacebookButtonClicked(GameObject aGameObject) {
        // The log call runs even when LaunchLoginProcess ignored the tap because a login was
        // already running.
        LaunchLoginProcess(ELoginProcessType.Facebook);
		
		MonoSingleton<AdModule>.Instance.PellaNoBI.LogEvent(EGHBIEvent.UiAction, VELNOROActions.FacebookButton, "-", "-", VELNOROHandler.GetSharedExtensionData());
	}

	public void OnEmailButtonClicked(GameObject aGameObject) {
        // Only opens the email panel; the panel later reports EmailInputByUser, which starts the
        // address lookup.
        m_EmailLoginPanel.Show();
		
		MonoSingleton<AdModule>.Instance.PellaNoBI.LogEvent(EGHBIEvent.UiAction, VELNOROActions.EmailButton, "-", "-", VELNOROHandler.GetSharedExtensionData());
	}

    // Process
    private void OnEmailLoginStatusUpdated(EEmailLoginStatus aStatus) {
        // Cases that start a server request show the waiter and cases reached from a server reply
        // hide it. RequestFailed and PasswordResetFailed have no case and fall to the default
        // generic error. Example: an unknown address gives EmailInputByUser, then the model's
        // EmailDoesntExist reply arrives as CreateEmailAccount, swapping the email panel for the
        // create-password panel.
        switch(aStatus) {
            case EEmailLoginStatus.EmailLoginCanceled:
                m_EmailLoginPanel.Hide();
                m_CreatePasswordLoginPanel.Hide();
                break;

            case EEmailLoginStatus.EmailInputByUser:
                ShowWaiter();
                TypedModel.FetchEmailAddressStatus(m_EmailLoginPanel.InputEmailAddress);
                break;

            case EEmailLoginStatus.EmailWithPasswordInputByUser:
                ShowWaiter();
                // Stored in the model before the request, since CreateEmailUserAccount reads the
                // password from there.
                TypedModel.SelectedEmailPassword = m_CreatePasswordLoginPanel.InputPassword;
                TypedModel.CreateEmailUserAccount();
                break;

            case EEmailLoginStatus.ProceedWithPassword:
                HideWaiter();
                m_PasswordLoginPanel.Show();
                break;

            case EEmailLoginStatus.CreateEmailAccount:
                HideWaiter();
                m_EmailLoginPanel.Hide();
                m_CreatePasswordLoginPanel.Show();
                break;

            case EEmailLoginStatus.PasswordResetRequired:
                HideWaiter();
                AskForPasswordReset();
                break;

            case EEmailLoginStatus.InvalidEmailFormat:
                HideWaiter();
                m_EmailLoginPanel.DisplayEmailFormatError();
                break;

            case EEmailLoginStatus.AccountLinkedToFacebook:
                HideWaiter();
                AskToLoginWithFacebook();
                break;

            case EEmailLoginStatus.CanceledPasswordInput:
                m_PasswordLoginPanel.Hide();
                break;

            case EEmailLoginStatus.ForgotPassword:
                AskToSendNewPassword();
                break;

            case EEmailLoginStatus.PasswordInputByUser:
                // LaunchLoginProcess shows the waiter itself, so there is no ShowWaiter here.
                TypedModel.SelectedEmailPassword = m_PasswordLoginPanel.InputPassword;
                EmailLoginData loginData = new EmailLoginData(TypedModel.SelectedEmailAddress, TypedModel.SelectedEmailPassword);
                LaunchLoginProcess(ELoginProcessType.Email, loginData);
                break;

            case EEmailLoginStatus.PasswordDoesNotMatch:
                HideWaiter();
                m_PasswordLoginPanel.DisplayPasswordMismatchError();
                break;

            case EEmailLoginStatus.ProcessComplete:
                HideWaiter();
                // Account creation succeeded; closing the success popup starts the email login
                // with the password the model kept.
                DisplayEmailAccountCreationSuccess();
                break;

            case EEmailLoginStatus.PasswordResetSuccess:
                HideWaiter();
                m_PasswordLoginPanel.Show();
                m_LoginToaster.Show();
                break;

            default:
                HideWaiter();
                MonoSingleton<PopupManager>.Instance.DisplayGenericError();
                break;
        }
    }

    // Process - Email
    private void OnChangePasswordPopupClosed(EPopupResult aPopupResult) {
        // Any result other than Okay reopens the same popup with this method as callback, so it
        // can only be left with Okay.
        if(aPopupResult == EPopupResult.Okay) {
            DisplayEmailAccountCreationSuccess();
        } else {
            MonoSingleton<PopupManager>.Instance.ShowPopup(EScreens.Popup.ChangePasswordPopupScreen, OnChangePasswordPopupClosed);
        }
    }

    private void DisplayEmailAccountCreationSuccess() {
        // Prepares the popup
        GenericMessagePopupData popupData = new GenericMessagePopupData();
        popupData.TitleLocalizationId = EEmailsigninStringId.GetLocalizationId(EEmailsigninStringId.EMAILSIGNIN_TITLE_SUCCESS);
        popupData.MessageLocalizationId = EEmailsigninStringId.GetLocalizationId(EEmailsigninStringId.EMAILSIGNIN_TOASTER_CONFIRMACCOUNTCREATION);
        popupData.ButtonLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_BTN_OK);
        // Closing the popup starts the login, so this popup is the last step before logging in
        // with the new account.
        popupData.PopupClosedCallback = OnAccountCreationPopupClosed;
        // Shows the popup
        MonoSingleton<PopupManager>.Instance.ShowPopup(popupData);
    }

    private void OnAccountCreationPopupClosed(EPopupResult aPopupResult) {
        // Runs on any popup result, not only Okay. The password comes from the model, which after
        // a successful creation holds the one returned by the server.
        EmailLoginData loginData = new EmailLoginData(TypedModel.SelectedEmailAddress, TypedModel.SelectedEmailPassword);
        LaunchLoginProcess(ELoginProcessType.Email, loginData);
    }

    private void AskToLoginWithFacebook() {
        ConfirmationPopupData popupData = new ConfirmationPopupData();
        popupData.TitleLocalizationId			= EEmailsigninStringId.GetLocalizationId(EEmailsigninStringId.EMAILSIGNIN_POPUP_FACEBOOKTITLE);
        popupData.MessageLocalizationId			= EEmailsigninStringId.GetLocalizationId(EEmailsigninStringId.EMAILSIGNIN_POPUP_FACEBOOKMESSAGE);
        popupData.ButtonCancelLocalizationId	= EGeneralStringId.GetLocalizationId(EGeneralStringId.GENERAL_CANCEL);
        popupData.ButtonOkayLocalizationId		= EGeneralStringId.GetLocalizationId(EGeneralStringId.GENERAL_ACCEPT);
        popupData.PopupClosedCallback			= OnUserConfirmLoginWithFacebookPopupClosed;
        MonoSingleton<PopupManager>.Instance.ShowPopup(popupData);
    }

    private void OnUserConfirmLoginWithFacebookPopupClosed(EPopupResult aPopupResult) {
        // Cancel leaves the email panel open and does nothing else.
        if(aPopupResult == EPopupResult.Okay) {
            m_EmailLoginPanel.Hide();
            LaunchLoginProcess(ELoginProcessType.Facebook);
        }
    }

    private void AskForPasswordReset() {
        ConfirmationPopupData popupData = new ConfirmationPopupData();
        popupData.TitleLocalizationId			= EEmailsigninStringId.GetLocalizationId(EEmailsigninStringId.EMAILSIGNIN_POPUP_RESETTITLE);
        popupData.MessageLocalizationId			= EEmailsigninStringId.GetLocalizationId(EEmailsigninStringId.EMAILSIGNIN_POPUP_RESETMESSAGE);
        popupData.ButtonCancelLocalizationId	= EGeneralStringId.GetLocalizationId(EGeneralStringId.GENERAL_CANCEL);
        popupData.ButtonOkayLocalizationId		= EEmailsigninStringId.GetLocalizationId(EEmailsigninStringId.EMAILSIGNIN_BUTTON_RESET);
        popupData.PopupClosedCallback			= OnUserConfirmedPasswordReset;
        MonoSingleton<PopupManager>.Instance.ShowPopup(popupData);
    }

    private void OnUserConfirmedPasswordReset(EPopupResult aPopupResult) {
        if(aPopupResult == EPopupResult.Okay) {
            // The reset uses the address stored by FetchEmailAddressStatus; the reply comes back
            // as PasswordResetSuccess or PasswordResetFailed.
            ShowWaiter();
            TypedModel.ResetEmailUserPassword();
        }
    }

    private void AskToSendNewPassword() {
        ConfirmationPopupData popupData = new ConfirmationPopupData();
        popupData.TitleLocalizationId			= EEmailsigninStringId.GetLocalizationId(EEmailsigninStringId.EMAILSIGNIN_POPUP_RESETTITLE);
        popupData.MessageLocalizationId			= EEmailsigninStringId.GetLocalizationId(EEmailsigninStringId.EMAILSIGNIN_POPUP_RESETMESSAGE);
        popupData.ButtonCancelLocalizationId	= EGeneralStringId.GetLocalizationId(EGeneralStringId.GENERAL_CANCEL);
        popupData.ButtonOkayLocalizationId		= EEmailsigninStringId.GetLocalizationId(EEmailsigninStringId.EMAILSIGNIN_BUTTON_RESET);
        popupData.PopupClosedCallback			= OnUserConfirmedPasswordSent;
        MonoSingleton<PopupManager>.Instance.ShowPopup(popupData);
    }

    private void OnUserConfirmedPasswordSent(EPopupResult aPopupResult) {
        if(aPopupResult == EPopupResult.Okay) {
            ShowWaiter();
            TypedModel.ResetEmailUserPassword();
        }
    }

    // Process login
    private void CheckForAutomatedLogin() {
        // Starts a login at once from saved data; any saved type other than Facebook or Email
        // leaves the screen waiting for the user.
        ELoginProcessType loginType = TypedModel.SavedLoginProcessType;
        if(loginType == ELoginProcessType.Facebook) {
            LaunchLoginProcess(loginType);
        } else if(loginType == ELoginProcessType.Email) {
            EmailLoginData loginData = TypedModel.SavedEmailLoginData;
            // Copied into the model so later steps, such as a password reset or the mismatch
            // retry, work on the saved address.
            TypedModel.SelectedEmailAddress = loginData.Email;
            LaunchLoginProcess(loginType, loginData);
        }
    }

    /// <summary>
    /// Single entry point for every login. The guard turns a second call while a login runs into a
    /// no-op, and OnLoginProcessComplete clears it. aLoginData stays null for Facebook.
    /// </summary>
    private void LaunchLoginProcess(ELoginProcessType aLoginProcessType, AbstractLoginData aLoginData = null) {
        // Prevents multiple calls
        if(mIsInLoginProcess) {
            return;
        }
        mIsInLoginProcess = true;

        // Launches the process
        ShowWaiter();
        // The result comes back through OnLoginProcessComplete.
        mLoginProcessor.Login(aLoginProcessType, aLoginData);
    }

    private void OnLoginProcessComplete(ELoginErrorCode aErrorCode) {
        // Cleared first, for every result, so the user can try again after a failure.
        mIsInLoginProcess = false;
        switch(aErrorCode) {
            case ELoginErrorCode.Success:
                // The waiter stays shown during the data fetch and is hidden in
                // OnRequiredAccountDataFetched.
                FetchRequiredAccountData();
                break;

            case ELoginErrorCode.LoginCancelled:
                HideWaiter();

                // In case of Facebook timeout, we notify the player that there was a connection lost
                if(!MonoSingleton<NetworkMessager>.Instance.IsConnected) {
                    MonoSingleton<PopupManager>.Instance.DisplayGenericError();
                }
                break;

            default:
                HideWaiter();
                // A wrong password, which can come from a saved automatic login with no panel
                // open, reopens the email and password panels with the mismatch error; every other
                // code shows the generic error.
                if(aErrorCode == ELoginErrorCode.EmailPasswordDoNotMatch) {
                    m_EmailLoginPanel.Show();
                    m_PasswordLoginPanel.Show();
                    m_PasswordLoginPanel.DisplayPasswordMismatchError();
                } else {
                    MonoSingleton<PopupManager>.Instance.DisplayGenericError();
                }
                break;
        }
    }

    private void FetchRequiredAccountData() {
        mRequiredAccountDataFetcher.StartProcess();
    }

    private void OnRequiredAccountDataFetched(Boolean aIsProcessSuccessful, Enum aErrorCode) {
        // Hidden first, on success and failure alike; on failure the user stays on the login
        // screen with the generic error.
        HideWaiter();

        // Error check
        if(aIsProcessSuccessful == false) {
            Logger.Log(ELogCategory.Loading, "User Data could not be fetched (error: '" + aErrorCode + "').", ELogLevel.Error, false);
            MonoSingleton<PopupManager>.Instance.DisplayGenericError();
            return;
        }

        // Success
        ProceedToNextScreen();
    }

    private void ProceedToNextScreen() {
        BelmeZa.Debug.Log("[LOGIN_CONTROLLER::ProceedToNextScreen] " + MonoSingleton<ProfileModule>.Instance.UserProfile.MatchesSent);
        // The how-to-play slide-in opens only when the tutorial is enabled, its MatchSettingSpin
        // step is not completed and the profile has sent no match; if any one fails, the lobby
        // opens instead. Example: MatchesSent of 1 goes to the lobby even with that step
        // unfinished.
        if(MonoSingleton<FtueModule>.Instance.m_TutorialEnabled == true && 
           MonoSingleton<FtueModule>.Instance.IsTutorialCompleted(ETutorial.MatchSettingSpin) == false && 
           MonoSingleton<ProfileModule>.Instance.UserProfile.MatchesSent == 0) {
            MonoSingleton<SlideInManager>.Instance.ShowSlideIn(EScreens.SlideInContent.HowToPlaySlideInScreen);
        } else {
            SlingoScreenManager.Instance.ChangeScreen(EScreens.Game.LobbyScreen);
        }
    }

    // Waiter
    private void ShowWaiter() {
        // Only records the wish; Update applies it on the next frame.
        mIsWaiterRequested = true;
        mIsWaiterModified = true;
    }

    private void HideWaiter() {
        mIsWaiterRequested = false;
        mIsWaiterModified = true;
    }

    /* ########################### ENUMS ########################### */
    public enum EEmailLoginStatus : byte {
        /// <summary>
        /// Values are byte-sized and numbered from 0 in declaration order. The model and the panels
        /// raise them and OnEmailLoginStatusUpdated handles them, sending RequestFailed and
        /// PasswordResetFailed to its default branch.
        /// </summary>
        EmailLoginCanceled = 0,

        RequestFailed,

        // Email process
        EmailInputByUser,
        EmailWithPasswordInputByUser,

        CreateEmailAccount,

        PasswordResetRequired,

        // The account has been linked to a facebook account. Facebook login should be prompted.
        AccountLinkedToFacebook,

        // Password manual insertion
        ProceedWithPassword,

        // Password manual insertion canceled
        CanceledPasswordInput,

        // Show the panel to say : An email with a link to reset the password has been sent
        ForgotPassword,

        InvalidEmailFormat,

        // When a user open the password panel and enter an unvalid password for example
        PasswordDoesNotMatch,

        // Service calls actions
        PasswordInputByUser,
        ProcessComplete,
        PasswordResetSuccess,
        PasswordResetFailed
    }
}
