/*
 * E-mail sign-in request carrying "email" and "password", sent to Auth without needing prior
 * authentication.
 */
using FullSerializer;

public class AuthenticateEmailRequest : AuthenticateRequest
{
    [fsProperty("email")]
    public string Email;

    [fsProperty("password")]
    public string Password;

    public AuthenticateEmailRequest()
        : base()
    {
        mResourceURL = EResourceURL.Auth;
        mResponseType = typeof(AuthenticateEmailResponse);
        mIsAuthenticationRequired = false;
    }
}
