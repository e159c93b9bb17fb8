/*
 * Drives the account requests sent to the server: sign-in with Facebook or e-mail, e-mail address
 * status, account creation, password change and reset, sign-out, and merging the account with
 * Facebook. Each public method builds a request object and hands it to ServerComManager with a
 * private handler. The handler turns IsSuccess and the server's StatusCode into an error code, and
 * a Raise helper forwards that code to the matching event if anyone is subscribed. A response with
 * IsSuccess false returns before its status switch. A successful sign-in sets the user's database
 * id and login type, and sign-out clears them. The Facebook merge runs as a chain: a
 * FacebookModule login, then a validation request, then the merge request.
 */
using System;
using Facebook.Unity;

public class AuthenticationModule : AbstractModule<AuthenticationModule>
{
    #region members

    /// <summary>
    /// Set from the server response on a successful Facebook or e-mail sign-in, and reset to 0
    /// after sign-out completes.
    /// </summary>
    private long mUserDatabaseId;
    /// <summary>
    /// Recorded when SignUserOut starts and kept afterwards, whatever the server answers; nothing
    /// in this class resets it.
    /// </summary>
    private bool mIsLogOutForAccountSwitch;
    /// <summary>
    /// Facebook or Email after a successful sign-in, and None after sign-out completes.
    /// </summary>
    private ELoginProcessType mActiveLoginType;

    #endregion


    #region events

    /// <summary>
    /// Called when the initial connection process to the server completes.
    /// </summary>
    public event Action<EConnectionErrorCode> OnConnectionComplete;

    /// <summary>
    /// Called when an e-mail user changes their password.
    /// </summary>
    public event Action<EAuthenticationErrorCode> OnEmailUserPasswordChanged;

    /// <summary>
    /// Callen when an e-mail user account is created.
    /// </summary>
    public event Action<EAuthenticationErrorCode, CreateEmailUserAccountResponse> OnEmailUserAccountCreated;

    /// <summary>
    /// Called when an e-mail address status fetched
    /// </summary>
    public event Action<EAuthenticationErrorCode> OnEmailAddressStatusFetched;

    /// <summary>
    /// Called when an e-mail user password reset.
    /// </summary>
    public event Action<EAuthenticationErrorCode> OnEmailUserPasswordReset;

    /// <summary>
    /// Called when a user is signed out from the server.
    /// </summary>
    public event Action<EAuthenticationErrorCode> OnUserSignedOut;

    /// <summary>
    /// Called when the entire sign out process is completed and the client is ready for account switching.
    /// </summary>
    public event Action OnSignOutProcessComplete;

    /// <summary>
    /// Called when the Facebook merge process completes.
    /// </summary>
    public event Action<EAuthenticationErrorCode> OnFacebookMergeComplete;

    #endregion


    #region properties

    public long UserDatabaseId
    {
        get { return mUserDatabaseId; }
    }

    public bool IsLogOutForAccountSwitch
    {
        get { return mIsLogOutForAccountSwitch; }
    }

    public ELoginProcessType LoginType
    {
        get { return mActiveLoginType; }
    }

    #endregion


    #region public methods

    /// <summary>
    /// Authenticates with the server as a Facebook User.
    /// </summary>
    public void AuthenticateAsFacebookUser(AuthenticateFacebookRequest aServerRequest)
    {
        // Hooks the manager-wide OnAuthenticated before the request starts. The handler removes
        // itself on its first call, so the hook lasts for one authentication only.
        ServerComManager.Instance.OnAuthenticated += OnAuthenticatedFacebook;
        // Authenticate also receives OnAuthenticateFacebookResponse as its direct callback, so
        // both the event and the callback lead into the same response handler.
        ServerComManager.Instance.Authenticate<AuthenticateFacebookResponse>(aServerRequest, OnAuthenticateFacebookResponse);
    }

    /// <summary>
    /// Adapts the manager's generic AuthenticateResponse to the Facebook handler. It unsubscribes
    /// first so that a later authentication through the manager does not enter it again.
    /// </summary>
    private void OnAuthenticatedFacebook(AuthenticateResponse aAuthenticateResponse)
    {
        ServerComManager.Instance.OnAuthenticated -= OnAuthenticatedFacebook;
        OnAuthenticateFacebookResponse(aAuthenticateResponse as AuthenticateFacebookResponse);
    }

    /// <summary>
    /// IsSuccess false and every status other than Success both end in InvalidAuthentication, and
    /// neither changes the stored user state.
    /// </summary>
    private void OnAuthenticateFacebookResponse(AuthenticateFacebookResponse aServerResponse)
    {
        if (!aServerResponse.IsSuccess)
        {
            Logger.Log(ELogCategory.Server, "User authentication as a Facebook User failed.", ELogLevel.Error);
            RaiseConnectionComplete(EConnectionErrorCode.InvalidAuthentication);

            return;
        }

        switch (aServerResponse.StatusCode)
        {
            case EResponseStatusCode.Success:
                Logger.Log(ELogCategory.Server, "User authenticated successfully as a Facebook User.", ELogLevel.Info);
                // The id and login type are stored before OnConnectionComplete is raised, so
                // subscribers can already read UserDatabaseId and LoginType inside their handler.
                mUserDatabaseId = aServerResponse.UserDatabaseId;
                mActiveLoginType = ELoginProcessType.Facebook;
                RaiseConnectionComplete(EConnectionErrorCode.Success);
                break;
            default:
                RaiseConnectionComplete(EConnectionErrorCode.InvalidAuthentication);
                break;
        }
    }

    /// <summary>
    /// Authenticates with the server as an Email User.
    /// </summary>
    public void AuthenticateAsEmailUser(AuthenticateEmailRequest aServerRequest)
    {
        // Same double wiring as the Facebook path: a one-shot OnAuthenticated hook plus a direct
        // callback, both feeding OnAuthenticateEmailResponse.
        ServerComManager.Instance.OnAuthenticated += OnAuthenticatedEmail;
        ServerComManager.Instance.Authenticate<AuthenticateEmailResponse>(aServerRequest, OnAuthenticateEmailResponse);
    }

    /// <summary>
    /// Casts the manager's generic response to the e-mail type and removes itself before handing it
    /// on.
    /// </summary>
    private void OnAuthenticatedEmail(AuthenticateResponse aAuthenticateResponse)
    {
        ServerComManager.Instance.OnAuthenticated -= OnAuthenticatedEmail;
        OnAuthenticateEmailResponse(aAuthenticateResponse as AuthenticateEmailResponse);
    }

    /// <summary>
    /// Unlike the Facebook handler, this one keeps two server statuses apart. An unknown address
    /// becomes EmailDoesNotExist and a wrong password becomes EmailAndPasswordDoNotMatch, and every
    /// other status falls to InvalidAuthentication.
    /// </summary>
    private void OnAuthenticateEmailResponse(AuthenticateEmailResponse aServerResponse)
    {
        if (!aServerResponse.IsSuccess)
        {
            Logger.Log(ELogCategory.Server, "User authentication as an Email User failed.", ELogLevel.Error);
            RaiseConnectionComplete(EConnectionErrorCode.InvalidAuthentication);
            return;
        }

        switch (aServerResponse.StatusCode)
        {
            case EResponseStatusCode.Success:
                Logger.Log(ELogCategory.Server, "User authenticated successfully as an Email User.", ELogLevel.Info);
                mUserDatabaseId = aServerResponse.UserDatabaseId;
                mActiveLoginType = ELoginProcessType.Email;
                RaiseConnectionComplete(EConnectionErrorCode.Success);
                break;
            case EResponseStatusCode.AuthEmailDoesntExist:
                RaiseConnectionComplete(EConnectionErrorCode.EmailDoesNotExist);
                break;
            case EResponseStatusCode.AuthEmailAndPasswordDoesntMatch:
                RaiseConnectionComplete(EConnectionErrorCode.EmailAndPasswordDoNotMatch);
                break;
            default:
                RaiseConnectionComplete(EConnectionErrorCode.InvalidAuthentication);
                break;
        }
    }

    /// <summary>
    /// Shared by both sign-in paths. With no subscriber the result is dropped, because the null
    /// check skips the call.
    /// </summary>
    private void RaiseConnectionComplete(EConnectionErrorCode aErrorCode)
    {
        if (OnConnectionComplete != null)
        {
            OnConnectionComplete(aErrorCode);
        }
    }

    /// <summary>
    /// Fetches the status of the provided e-mail address.
    /// </summary>
    public void FetchEmailAddressStatus(string aEmailAddress)
    {
        GetEmailAddressStatusRequest aServerRequest = new GetEmailAddressStatusRequest();
        aServerRequest.Email = Uri.EscapeDataString(aEmailAddress);

        ServerComManager.Instance.Request<GetEmailAddressStatusResponse>(aServerRequest, OnGetEmailAddressStatusResponse);
    }

    /// <summary>
    /// Success and four account states each map to their own authentication code. IsSuccess false
    /// and any unlisted status both give RequestFailed.
    /// </summary>
    private void OnGetEmailAddressStatusResponse(GetEmailAddressStatusResponse aServerResponse)
    {
        if (!aServerResponse.IsSuccess)
        {
            // raise the generic error
            RaiseEmailAddressStatusFetched(EAuthenticationErrorCode.RequestFailed);
            return;
        }

        switch (aServerResponse.StatusCode)
        {
            case EResponseStatusCode.Success:
                RaiseEmailAddressStatusFetched(EAuthenticationErrorCode.Success);
                break;
            case EResponseStatusCode.AuthFacebookAccountAlreadyExists:
                RaiseEmailAddressStatusFetched(EAuthenticationErrorCode.EmailRegisteredToFacebookAccount);
                break;
            case EResponseStatusCode.AuthEmailAlreadyExist:
                RaiseEmailAddressStatusFetched(EAuthenticationErrorCode.EmailAlreadyExists);
                break;
            case EResponseStatusCode.AuthEmailDoesntExist:
                RaiseEmailAddressStatusFetched(EAuthenticationErrorCode.EmailDoesntExist);
                break;
            case EResponseStatusCode.AuthNeedPasswordReset:
                RaiseEmailAddressStatusFetched(EAuthenticationErrorCode.PasswordRequiresReset);
                break;
            default:
                RaiseEmailAddressStatusFetched(EAuthenticationErrorCode.RequestFailed);
                break;
        }
    }

    private void RaiseEmailAddressStatusFetched(EAuthenticationErrorCode aErrorCode)
    {
        if (OnEmailAddressStatusFetched != null)
        {
            OnEmailAddressStatusFetched(aErrorCode);
        }
    }

    /// <summary>
    /// Create an account with the provided e-mail address.
    /// </summary>
    public void CreateEmailUserAccount(string aEmailAddress, string aPassword)
    {
        CreateEmailUserAccountRequest aServerRequest = new CreateEmailUserAccountRequest();
        aServerRequest.Email = aEmailAddress;
        aServerRequest.Password = aPassword;
        // Reads the SDK's user id at the moment of the call.
        aServerRequest.SwrveToken = SwrveComponent.Instance.SDK.UserId;
        // The device type enum is narrowed to a byte here, then stored in the request's int field.
        aServerRequest.DeviceType = (byte)DeviceUtil.GetCurrentDeviceType();

        ServerComManager.Instance.Request<CreateEmailUserAccountResponse>(aServerRequest, OnCreateEmailUserAccountResponse);
    }

    /// <summary>
    /// Only the Success branch passes the response on, so subscribers get its Password field. Every
    /// other outcome calls the event with a null response.
    /// </summary>
    private void OnCreateEmailUserAccountResponse(CreateEmailUserAccountResponse aServerResponse)
    {
        if (!aServerResponse.IsSuccess)
        {
            // raise the generic error
            RaiseEmailUserAccountCreated(EAuthenticationErrorCode.RequestFailed);
            return;
        }

        switch (aServerResponse.StatusCode)
        {
            case EResponseStatusCode.Success:
                RaiseEmailUserAccountCreated(EAuthenticationErrorCode.Success, aServerResponse);
                break;
            case EResponseStatusCode.AuthEmailAlreadyExist:
                RaiseEmailUserAccountCreated(EAuthenticationErrorCode.EmailAlreadyRegistered);
                break;
            case EResponseStatusCode.AuthInvalidEmailFormat:
                RaiseEmailUserAccountCreated(EAuthenticationErrorCode.InvalidEmailFormat);
                break;
            default:
                RaiseEmailUserAccountCreated(EAuthenticationErrorCode.RequestFailed);
                break;
        }
    }

    /// <summary>
    /// aServerResponse defaults to null, which is what the failure branches rely on.
    /// </summary>
    private void RaiseEmailUserAccountCreated(EAuthenticationErrorCode aErrorCode, CreateEmailUserAccountResponse aServerResponse = null)
    {
        if (OnEmailUserAccountCreated != null)
        {
            OnEmailUserAccountCreated(aErrorCode, aServerResponse);
        }
    }

    /// <summary>
    /// Change an e-mail user's password.
    /// </summary>
    public void ChangeEmailUserPassword(string aNewPassword)
    {
        ChangeEmailUserPasswordRequest aServerRequest = new ChangeEmailUserPasswordRequest();
        aServerRequest.Password = aNewPassword;
        // Carries no e-mail address, only the new password.
        ServerComManager.Instance.Request<ChangeEmailUserPasswordResponse>(aServerRequest, OnChangeEmailUserPasswordResponse);
    }

    /// <summary>
    /// AuthEmailDoesntExist maps to EmailDoesntExist. Everything else that is not Success,
    /// including IsSuccess false, maps to RequestFailed.
    /// </summary>
    private void OnChangeEmailUserPasswordResponse(ChangeEmailUserPasswordResponse aServerResponse)
    {
        if (!aServerResponse.IsSuccess)
        {
            // raise the generic error
            RaiseEmailUserPasswordChanged(EAuthenticationErrorCode.RequestFailed);
            return;
        }

        switch (aServerResponse.StatusCode)
        {
            case EResponseStatusCode.Success:
                RaiseEmailUserPasswordChanged(EAuthenticationErrorCode.Success);
                break;
            case EResponseStatusCode.AuthEmailDoesntExist:
                RaiseEmailUserPasswordChanged(EAuthenticationErrorCode.EmailDoesntExist);
                break;
            default:
                RaiseEmailUserPasswordChanged(EAuthenticationErrorCode.RequestFailed);
                break;
        }
    }

    private void RaiseEmailUserPasswordChanged(EAuthenticationErrorCode aErrorCode)
    {
        if (OnEmailUserPasswordChanged != null)
        {
            OnEmailUserPasswordChanged(aErrorCode);
        }
    }

    /// <summary>
    /// Resets an e-mail user's password.
    /// </summary>
    public void ResetEmailUserPassword(string aEmailAddress)
    {
        ResetEmailUserPasswordRequest aServerRequest = new ResetEmailUserPasswordRequest();
        aServerRequest.Email = aEmailAddress;
        ServerComManager.Instance.Request<ResetEmailUserPasswordResponse>(aServerRequest, OnResetEmailUserPasswordResponse);
    }

    /// <summary>
    /// ResetPasswordFailed shares the default branch, so subscribers see RequestFailed for it just
    /// as for any other non-Success status.
    /// </summary>
    private void OnResetEmailUserPasswordResponse(ResetEmailUserPasswordResponse aServerResponse)
    {
        if (!aServerResponse.IsSuccess)
        {
            // raise the generic error
            RaiseEmailUserPasswordReset(EAuthenticationErrorCode.RequestFailed);
            return;
        }

        switch (aServerResponse.StatusCode)
        {
            case EResponseStatusCode.Success:
                RaiseEmailUserPasswordReset(EAuthenticationErrorCode.Success);
                break;
            case EResponseStatusCode.ResetPasswordFailed:
            default:
                RaiseEmailUserPasswordReset(EAuthenticationErrorCode.RequestFailed);
                break;
        }
    }

    private void RaiseEmailUserPasswordReset(EAuthenticationErrorCode aErrorCode)
    {
        if (OnEmailUserPasswordReset != null)
        {
            OnEmailUserPasswordReset(aErrorCode);
        }
    }

    /// <summary>
    /// Sign the user out from the server.
    /// </summary>
    /// <param name="aIsLogOutForAccountSwitch">Whether the logout is being processed for an account switch.</param>
    public void SignUserOut(bool aIsLogOutForAccountSwitch = false)
    {
        // Stored before the request goes out, so it keeps the new value even if the server refuses
        // the sign-out.
        mIsLogOutForAccountSwitch = aIsLogOutForAccountSwitch;
        SignUserOutRequest aServerRequest = new SignUserOutRequest();

        ServerComManager.Instance.Request<SignUserOutResponse>(aServerRequest, OnSignUserOutResponse);
    }

    /// <summary>
    /// Only AuthNeedPasswordReset keeps the user signed in. It raises PasswordRequiresReset, leaves
    /// the login type and id as they were, and never raises OnSignOutProcessComplete. Every other
    /// status code, not just Success, is treated as a completed sign-out.
    /// </summary>
    private void OnSignUserOutResponse(SignUserOutResponse aServerResponse)
    {
        if (!aServerResponse.IsSuccess)
        {
            // raise the generic error
            RaiseUserSignedOut(EAuthenticationErrorCode.RequestFailed);
            return;
        }

        if (aServerResponse.StatusCode == EResponseStatusCode.AuthNeedPasswordReset)
        {
            RaiseUserSignedOut(EAuthenticationErrorCode.PasswordRequiresReset);
        }
        else
        {
            // OnUserSignedOut is raised before the state is cleared, so its subscribers still see
            // the old LoginType and UserDatabaseId. OnSignOutProcessComplete fires only after the
            // state is cleared.
            RaiseUserSignedOut(EAuthenticationErrorCode.Success);
            mActiveLoginType = ELoginProcessType.None;
            mUserDatabaseId = 0;

            RaiseSignOutProcessComplete();
        }
    }

    private void RaiseUserSignedOut(EAuthenticationErrorCode aErrorCode)
    {
        if (OnUserSignedOut != null)
        {
            OnUserSignedOut(aErrorCode);
        }
    }

    private void RaiseSignOutProcessComplete()
    {
        if (OnSignOutProcessComplete != null)
        {
            OnSignOutProcessComplete();
        }
    }

    /// <summary>
    /// Merges the account with a Facebook account, performing merge validation first. Assumes the user is connected to Facebook.
    /// </summary>
    public void MergeWithFacebookAccountWithValidation()
    {
        // Subscribes before starting the login so the completion is caught. The handler
        // unsubscribes on its first call.
        FacebookModule.Instance.OnFacebookLoginComplete += OnFacebookLoginComplete;
        FacebookModule.Instance.LoginToFacebook();
    }

    /// <summary>
    /// A successful login sends the validation request. A cancelled login ends the chain with
    /// FacebookMergeCancelled, and any other login error ends it with CannotRetrieveFacebookInfo.
    /// </summary>
    private void OnFacebookLoginComplete(EFacebookErrorCode aErrorCode)
    {
        FacebookModule.Instance.OnFacebookLoginComplete -= OnFacebookLoginComplete;

        if (aErrorCode == EFacebookErrorCode.Success)
        {
            ValidateFacebookMergeRequest aServerRequest = new ValidateFacebookMergeRequest();
            // The token is read only after FacebookModule reported a successful login.
            aServerRequest.FacebookAccessToken = AccessToken.CurrentAccessToken.TokenString;

            ServerComManager.Instance.Request<ValidateFacebookMergeResponse>(aServerRequest, OnValidateFacebookMergeResponse);
        }
        else if (aErrorCode == EFacebookErrorCode.LoginCancelled)
        {
            RaiseFacebookMergeComplete(EAuthenticationErrorCode.FacebookMergeCancelled);
        }
        else
        {
            RaiseFacebookMergeComplete(EAuthenticationErrorCode.CannotRetrieveFacebookInfo);
        }
    }

    private void OnValidateFacebookMergeResponse(ValidateFacebookMergeResponse aServerResponse)
    {
        if (!aServerResponse.IsSuccess)
        {
            RaiseFacebookMergeComplete(EAuthenticationErrorCode.CannotRetrieveFacebookInfo);
            return;
        }

        // The response carries the merge status as an int, which is cast to EResponseStatusCode
        // here. Only MergeSameEmail goes straight on to MergeWithFacebookAccount.
        // MergeDifferentEmail stops with FacebookMergeRequiresAction, and MergeProfileNotBlank
        // stops with FacebookMergeIsNotPossible.
        switch ((EResponseStatusCode)aServerResponse.MergeStatusCode)
        {
            case EResponseStatusCode.MergeSameEmail:
                MergeWithFacebookAccount();
                break;
            case EResponseStatusCode.MergeDifferentEmail:
                RaiseFacebookMergeComplete(EAuthenticationErrorCode.FacebookMergeRequiresAction);
                break;
            case EResponseStatusCode.MergeProfileNotBlank:
                RaiseFacebookMergeComplete(EAuthenticationErrorCode.FacebookMergeIsNotPossible);
                break;
            default:
                RaiseFacebookMergeComplete(EAuthenticationErrorCode.CannotRetrieveFacebookInfo);
                break;
        }
    }

    /// <summary>
    /// Merges the account with a Facebook account. Assumes the user is connected to Facebook.
    /// </summary>
    public void MergeWithFacebookAccount()
    {
        MergeFacebookAccountRequest aServerRequest = new MergeFacebookAccountRequest();
        // No login or validation happens on this path. The token comes from whatever session the
        // Facebook SDK holds at this moment.
        aServerRequest.FacebookAccessToken = AccessToken.CurrentAccessToken.TokenString;

        ServerComManager.Instance.Request<MergeFacebookAccountResponse>(aServerRequest, OnMergeFacebookAccountResponse);
    }

    /// <summary>
    /// IsSuccess false is the only path that yields FacebookMergeFailed. Every non-Success status,
    /// MergeProfileNotBlank included, reports CannotRetrieveFacebookInfo.
    /// </summary>
    private void OnMergeFacebookAccountResponse(MergeFacebookAccountResponse aServerResponse)
    {
        if (!aServerResponse.IsSuccess)
        {
            RaiseFacebookMergeComplete(EAuthenticationErrorCode.FacebookMergeFailed);
            return;
        }

        switch (aServerResponse.StatusCode)
        {
            case EResponseStatusCode.Success:
                RaiseFacebookMergeComplete(EAuthenticationErrorCode.Success);
                break;
            case EResponseStatusCode.AuthFacebookFailedToRetrieveInfo:
                RaiseFacebookMergeComplete(EAuthenticationErrorCode.CannotRetrieveFacebookInfo);
                break;
            case EResponseStatusCode.MergeProfileNotBlank:
            default:
                RaiseFacebookMergeComplete(EAuthenticationErrorCode.CannotRetrieveFacebookInfo);
                break;
        }

        
    }

    /// <summary>
    /// Every step of the merge chain either raises this event or starts the next request, so one
    /// event carries all outcomes of both validation and merge.
    /// </summary>
    private void RaiseFacebookMergeComplete(EAuthenticationErrorCode aErrorCode)
    {
        if (OnFacebookMergeComplete != null)
        {
            OnFacebookMergeComplete(aErrorCode);
        }
    }

    #endregion


    #region IModule implementation

    /// <summary>
    /// These module hooks are empty. Clearing the user state on sign-out happens in
    /// OnSignUserOutResponse, not in HandleUserSignedOut.
    /// </summary>
    protected override void HandleModuleReady() { }
    protected override void HandleTemplateFilesUpdated() { }
    protected override void HandleUserSignedOut() { }
    #endregion
}
