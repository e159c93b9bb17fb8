/*
 * Logs in through Facebook. After the base connection command, the queue runs LoginToFacebook and
 * then LoginToServer, each waiting on a module event before it lets the queue continue. The server
 * request carries the current Facebook access token. On server success the local login data is
 * marked as Facebook, keeping the stored email and clearing the other value, and the Facebook full
 * name becomes the username. A failure at either step reports an error code directly.
 */
using BelmeZa;

public class FacebookLoginProcess : AbstractConnectionLoginProcess {

    #region Command Initialization
    protected override void DefineCommands() {
        mCommandQueue.AddCommand(LoginToFacebook);
        mCommandQueue.AddCommand(LoginToServer);
    }
    #endregion

    protected void LoginToFacebook(Command aCommand) {
        FacebookModule.Instance.OnFacebookLoginComplete += OnFacebookLoginComplete;
        FacebookModule.Instance.LoginToFacebook();
    }

    private void OnFacebookLoginComplete(EFacebookErrorCode aErrorCode) {
        FacebookModule.Instance.OnFacebookLoginComplete -= OnFacebookLoginComplete;
        // Cancel maps to LoginCancelled, while unknown error and user-not-found both map to
        // UnspecifiedError. Any other code lets the queue move on to LoginToServer.
        switch (aErrorCode) {
            case EFacebookErrorCode.LoginCancelled:
                NotifyCompletion(ELoginErrorCode.LoginCancelled);
                break;
            case EFacebookErrorCode.UnknownError:
                NotifyCompletion(ELoginErrorCode.UnspecifiedError);
                break;
            case EFacebookErrorCode.UserNotFound:
                NotifyCompletion(ELoginErrorCode.UnspecifiedError);
                break;
            default:
                mCommandQueue.CommandCompleted(true);
                break;
        }
    }

    protected void LoginToServer(Command aCommand) {
        AuthenticateFacebookRequest request = new AuthenticateFacebookRequest();
        // Reads the token left by the Facebook step, which is queued just before this command.
        request.token = Facebook.Unity.AccessToken.CurrentAccessToken.TokenString;
        request.SwrveToken = SwrveComponent.Instance.SDK.UserId;
        request.DeviceType = (byte)DeviceUtil.GetCurrentDeviceType();

        AuthenticationModule.Instance.OnConnectionComplete += OnConnectionCompleted;
        AuthenticationModule.Instance.AuthenticateAsFacebookUser(request);
    }

    private void OnConnectionCompleted(EConnectionErrorCode aErrorCode) {
        AuthenticationModule.Instance.OnConnectionComplete -= OnConnectionCompleted;

        if (aErrorCode == EConnectionErrorCode.Success) {
            LocalLoginData localData = LocalSaveManager.Instance.LoginData;
            localData.UpdateValues(ELoginProcessType.Facebook, localData.EmailAddress, string.Empty);
            localData.Save();

            ProfileModule.Instance.UpdateUsername(FacebookModule.Instance.User.FullName);


            mCommandQueue.CommandCompleted(true);
        }
        else {
            // unable to log in, raise and error
            NotifyCompletion(ELoginErrorCode.LoginFailed);
        }
    }
}
