/*
 * Sign-out request with no body fields, posted to AuthSignOut.
 */
using FullSerializer;

public class SignUserOutRequest : AbstractPostRequest
{
    public SignUserOutRequest() : base()
    {
        mResourceURL = EResourceURL.AuthSignOut;
        mResponseType = typeof(SignUserOutResponse);
    }
}
