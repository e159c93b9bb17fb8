/*
 * E-mail status lookup whose URL comes from ToVersionedURL with AuthStatus and 1. Its email field
 * arrives already escaped.
 */
using FullSerializer;

public class GetEmailAddressStatusRequest : AbstractGetRequest
{
    [fsProperty("email")]
    public string Email;

    public GetEmailAddressStatusRequest() : base()
    {
        mResourceURL = ToVersionedURL(EResourceURL.AuthStatus, 1);
        mResponseType = typeof(GetEmailAddressStatusResponse);
        mIsAuthenticationRequired = false;
    }
}
