/*
 * Password-change request that sends only the new "password" to AuthSetPassword, with
 * authentication not required.
 */
using FullSerializer;

public class ChangeEmailUserPasswordRequest : AbstractPostRequest
{
    [fsProperty("password")]
    public string Password;

    public ChangeEmailUserPasswordRequest() : base()
    {
        mResourceURL = EResourceURL.AuthSetPassword;
        mResponseType = typeof(ChangeEmailUserPasswordResponse);
        mIsAuthenticationRequired = false;
    }
}
