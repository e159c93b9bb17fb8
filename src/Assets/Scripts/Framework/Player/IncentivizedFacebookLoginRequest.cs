using FullSerializer;

public class IncentivizedFacebookLoginRequest : AuthenticateRequest
{
    [fsProperty("token")]
    public string token;
    
    /// <summary>
    /// Login request, so it is sent without needing an existing session.
    /// </summary>
    public IncentivizedFacebookLoginRequest()
    {
        mResourceURL = EResourceURL.AuthIncentive;
        mResponseType = typeof(IncentivizedFacebookLoginRequest);

        mIsAuthenticationRequired = false;
    }
}
