/*
 * Account-creation request sending the e-mail, password, SDK user id and numeric device type to
 * AuthCreate, without prior authentication.
 */
using FullSerializer;

public class CreateEmailUserAccountRequest : AbstractPostRequest
{
    [fsProperty("email")]
    public string Email;

    [fsProperty("password")]
    public string Password;

    [fsProperty("swrveToken")]
    public string SwrveToken;

    [fsProperty("deviceType")]
    public int DeviceType;

    public CreateEmailUserAccountRequest() : base()
    {
        mResourceURL = EResourceURL.AuthCreate;
        mResponseType = typeof(CreateEmailUserAccountResponse);
        mIsAuthenticationRequired = false;
    }
}
