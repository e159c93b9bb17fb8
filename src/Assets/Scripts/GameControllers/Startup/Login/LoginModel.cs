/*
 * Holds the state of the email login steps and sends their requests to AuthenticationModule,
 * turning each reply's error code into an EEmailLoginStatus raised through
 * OnEmailLoginStatusUpdated, which LoginController subscribes to. Each request method subscribes
 * its callback just before sending, and the callback unsubscribes itself first, so each
 * subscription serves one reply. The selected address and password, set by the controller or by
 * replies, are what later requests send. It also exposes the saved login type and data from
 * LocalSaveManager for automatic login, and whether this is the first login screen of the run.
 */
using System;
using BelmeZa;
using Debug = BelmeZa.Debug;

public class LoginModel : BaseModel {
    /* ########################### EVENTS ########################### */
    public event Action<LoginController.EEmailLoginStatus> OnEmailLoginStatusUpdated;

    /* ########################### CONVENTIONAL UNITY METHODS ########################### */
    protected override void Destroy() {
        // Drops all subscribers, so no later raise reaches the controller.
        OnEmailLoginStatusUpdated = null;
    }

    /* ########################### FIELDS ########################### */
    private static Boolean	mIsFirstAccessToLoginCached = true;
    private Boolean			mIsFirstAccessToLogin;

    private String			mSelectedEmailAddress;
    private String			mSelectedEmailPassword;

    /* ########################### PUBLIC ########################### */
    public override void Initialize() {
        // The static flag outlives each model, so the first LoginModel initialized in the process
        // sees true and every later one sees false. Example: the first login screen restarts the
        // menu music; a later one only starts it if it is not playing.
        mIsFirstAccessToLogin = mIsFirstAccessToLoginCached;
        mIsFirstAccessToLoginCached = false;
    }

    /* ########################### GETTER ########################### */
    public Boolean IsFirstAccessToLogin {
        get {
            return mIsFirstAccessToLogin;
        }
    }

    public Boolean IsFacebookLoginEnabled {
        get {
            // Always true, so LoginView always wires the Facebook button.
            Boolean isEnabled = true;
            return isEnabled;
        }
    }

    public Boolean IsEmailLoginEnabled {
        get {
            // Always true, so LoginView always wires the email button.
            return true;
        }
    }

    public ELoginProcessType SavedLoginProcessType {
        get {
            return MonoSingleton<LocalSaveManager>.Instance.LoginData.LoginProcessType;
        }
    }

    public EmailLoginData SavedEmailLoginData {
        get {
            LocalLoginData loginData = MonoSingleton<LocalSaveManager>.Instance.LoginData;
            // Builds a new EmailLoginData on each read from the current saved data; the password
            // argument is the string of a Juggler built from the saved EmailHash.
            return new EmailLoginData(loginData.EmailAddress, new Juggler(loginData.EmailHash).ToString());
        }
    }

    public String SelectedEmailAddress {
        get {
            return mSelectedEmailAddress;
        }
        set {
            mSelectedEmailAddress = value;
        }
    }

    public String SelectedEmailPassword {
        get {
            return mSelectedEmailPassword;
        }
        set {
            mSelectedEmailPassword = value;
        }
    }

    /* ########################### EMAIL LOGIN ########################### */
    public void FetchEmailAddressStatus(String aSelectedEmailAddress) {
        // Stored first, so later account creation and password reset requests use this address.
        mSelectedEmailAddress = aSelectedEmailAddress;

        // Initiates the request
        MonoSingleton<AuthenticationModule>.Instance.OnEmailAddressStatusFetched += OnEmailAddressStatusFetched;
        MonoSingleton<AuthenticationModule>.Instance.FetchEmailAddressStatus(mSelectedEmailAddress);
    }

    private void OnEmailAddressStatusFetched(EAuthenticationErrorCode aErrorCode) {
        // Unsubscribes before raising, so this handler answers only this one reply.
        MonoSingleton<AuthenticationModule>.Instance.OnEmailAddressStatusFetched -= OnEmailAddressStatusFetched;
        switch(aErrorCode) {
            case EAuthenticationErrorCode.Success:
                RaiseEmailLoginStatusUpdated(LoginController.EEmailLoginStatus.ProceedWithPassword);
                break;

            // An existing address, reported as Success or as EmailAlreadyExists, leads to the
            // password panel.
            case EAuthenticationErrorCode.EmailAlreadyExists:
                RaiseEmailLoginStatusUpdated(LoginController.EEmailLoginStatus.ProceedWithPassword);
                break;

            case EAuthenticationErrorCode.EmailDoesntExist:
                RaiseEmailLoginStatusUpdated(LoginController.EEmailLoginStatus.CreateEmailAccount);
                break;

            case EAuthenticationErrorCode.PasswordRequiresReset:
                RaiseEmailLoginStatusUpdated(LoginController.EEmailLoginStatus.PasswordResetRequired);
                break;

            case EAuthenticationErrorCode.EmailRegisteredToFacebookAccount:
                RaiseEmailLoginStatusUpdated(LoginController.EEmailLoginStatus.AccountLinkedToFacebook);
                break;

            default:
                // Any other code becomes RequestFailed, which the controller shows as a generic
                // error.
                RaiseEmailLoginStatusUpdated(LoginController.EEmailLoginStatus.RequestFailed);
                break;
        }
    }

    public void CreateEmailUserAccount() {
        // Initiates the request
        MonoSingleton<AuthenticationModule>.Instance.OnEmailUserAccountCreated += OnHandleEmailUserAccountCreated;
        // Sends the address stored by FetchEmailAddressStatus and the password the controller set
        // from the create-password panel.
        MonoSingleton<AuthenticationModule>.Instance.CreateEmailUserAccount(mSelectedEmailAddress, mSelectedEmailPassword);
    }

    private void OnHandleEmailUserAccountCreated(EAuthenticationErrorCode aErrorCode, CreateEmailUserAccountResponse aServerResponse) {
        MonoSingleton<AuthenticationModule>.Instance.OnEmailUserAccountCreated -= OnHandleEmailUserAccountCreated;
        if(aErrorCode == EAuthenticationErrorCode.Success) {
            // On success the server's password replaces the typed one, and the controller's later
            // email login uses this value.
            mSelectedEmailPassword = aServerResponse.Password;
        }

        switch(aErrorCode) {
            case EAuthenticationErrorCode.Success:
                RaiseEmailLoginStatusUpdated(LoginController.EEmailLoginStatus.ProcessComplete);
                break;

            case EAuthenticationErrorCode.InvalidEmailFormat:
                RaiseEmailLoginStatusUpdated(LoginController.EEmailLoginStatus.InvalidEmailFormat);
                break;

            default:
                RaiseEmailLoginStatusUpdated(LoginController.EEmailLoginStatus.RequestFailed);
                break;
        }
    }

    public void ResetEmailUserPassword() {
        // Initiates the request
        MonoSingleton<AuthenticationModule>.Instance.OnEmailUserPasswordReset += OnEmailUserPasswordReset;
        MonoSingleton<AuthenticationModule>.Instance.ResetEmailUserPassword(mSelectedEmailAddress);
    }

    private void OnEmailUserPasswordReset(EAuthenticationErrorCode aErrorCode) {
        MonoSingleton<AuthenticationModule>.Instance.OnEmailUserPasswordReset -= OnEmailUserPasswordReset;
        if(aErrorCode == EAuthenticationErrorCode.Success) {
            RaiseEmailLoginStatusUpdated(LoginController.EEmailLoginStatus.PasswordResetSuccess);
        } else {
            RaiseEmailLoginStatusUpdated(LoginController.EEmailLoginStatus.PasswordResetFailed);
        }
    }

    /* ########################### INTERNAL ########################### */
    private void RaiseEmailLoginStatusUpdated(LoginController.EEmailLoginStatus aStatus) {
        // The null check avoids invoking an event with no subscribers, which would throw a
        // NullReferenceException.
        if(OnEmailLoginStatusUpdated != null) {
            OnEmailLoginStatusUpdated(aStatus);
        }
    }
}
