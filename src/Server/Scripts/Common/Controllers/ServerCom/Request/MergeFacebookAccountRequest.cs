/*
 * Merge request posting the Facebook access token as "token" to AuthMerge, with the authentication
 * flag left at its base value.
 */
using FullSerializer;

public class MergeFacebookAccountRequest : AbstractPostRequest
{
    [fsProperty("token")]
    public string FacebookAccessToken;

    public MergeFacebookAccountRequest() : base()
    {
        mResourceURL = EResourceURL.AuthMerge;
        mResponseType = typeof (MergeFacebookAccountResponse);
    }
}
