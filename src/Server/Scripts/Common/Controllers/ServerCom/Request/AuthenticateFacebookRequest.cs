/*
 * Facebook sign-in request posting its "token" to AuthFacebook without needing prior
 * authentication.
 */
using FullSerializer;

public class AuthenticateFacebookRequest : AuthenticateRequest
{
    [fsProperty("token")]
    public string token;

    public AuthenticateFacebookRequest() : base()
    {
        mResourceURL = EResourceURL.AuthFacebook;
        mResponseType = typeof(AuthenticateFacebookResponse);
        mIsAuthenticationRequired = false;
    }
}
