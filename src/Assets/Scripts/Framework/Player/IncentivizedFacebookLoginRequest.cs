/*
 * Builds a request carrying a token, serialized under the key "token", sent to the AuthIncentive
 * resource with authentication not required.
 */
using FullSerializer;

public class IncentivizedFacebookLoginRequest : AuthenticateRequest
{
    [fsProperty("token")]
    public string token;
    
    public IncentivizedFacebookLoginRequest()
    {
        mResourceURL = EResourceURL.AuthIncentive;
        mResponseType = typeof(IncentivizedFacebookLoginResponse);

        mIsAuthenticationRequired = false;
    }
}
