/*
 * Logs in with an email and password. After the base connection command, one command sends an
 * authentication request built from EmailLoginData and waits for the authentication module's
 * callback. On success it saves the login locally, derives a username from the email and completes
 * the command. Other results skip the queue and report an error code straight to listeners.
 */
using BelmeZa;

public class EmailLoginProcess : AbstractConnectionLoginProcess {

    #region Command Initialization
    protected override void DefineCommands() {
        mCommandQueue.AddCommand(LoginToServer);
    }
    #endregion

    protected void LoginToServer(Command aCommand) {
        EmailLoginData loginData;
        loginData = mLoginData as EmailLoginData;

        AuthenticateEmailRequest request = new AuthenticateEmailRequest();
        request.Email = loginData.Email;
        request.Password = loginData.Password;
        request.SwrveToken = SwrveComponent.Instance.SDK.UserId;
        request.DeviceType = (byte)DeviceUtil.GetCurrentDeviceType();

        AuthenticationModule.Instance.OnConnectionComplete += OnConnectionCompleted;
        AuthenticationModule.Instance.AuthenticateAsEmailUser(request);
    }

    private void OnConnectionCompleted(EConnectionErrorCode aErrorCode) {
        // Unsubscribing first means a later completion event no longer reaches this process.
        AuthenticationModule.Instance.OnConnectionComplete -= OnConnectionCompleted;

        if (aErrorCode == EConnectionErrorCode.Success) {
            EmailLoginData loginData;
            loginData = mLoginData as EmailLoginData;

            LocalSaveManager.Instance.LoginData.UpdateValues(ELoginProcessType.Email, loginData.Email, new Juggler(loginData.Password).ToString());
            LocalSaveManager.Instance.LoginData.Save();

            // the part of the email before the '@' becomes the username
            string username = loginData.Email.Substring(0, loginData.Email.IndexOf("@"));
            ProfileModule.Instance.UpdateUsername(username);

            mCommandQueue.CommandCompleted(true);
        }
        else if (aErrorCode == EConnectionErrorCode.EmailAndPasswordDoNotMatch) {
            // Reported without completing the command, so the queue's own completion path is not
            // taken.
            NotifyCompletion(ELoginErrorCode.EmailPasswordDoNotMatch);    
        }
        else {
            NotifyCompletion(ELoginErrorCode.LoginFailed);
        }
    }
}
