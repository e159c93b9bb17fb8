/*
 * Password-reset request sending only the e-mail to AuthResetPassword, with authentication not
 * required.
 */
using FullSerializer;

public class ResetEmailUserPasswordRequest : AbstractPostRequest
{
    [fsProperty("email")]
    public string Email;

    public ResetEmailUserPasswordRequest() : base()
    {
        mResourceURL = EResourceURL.AuthResetPassword;
        mResponseType = typeof(ResetEmailUserPasswordResponse);
        mIsAuthenticationRequired = false;
    }
}
