/*
 * Merge check posting the Facebook token as "token" to AuthMergeValidate before any merge.
 */
using FullSerializer;

public class ValidateFacebookMergeRequest : AbstractPostRequest
{
    [fsProperty("token")]
    public string FacebookAccessToken;

    public ValidateFacebookMergeRequest() : base()
    {
        mResourceURL = EResourceURL.AuthMergeValidate;
        mResponseType = typeof (ValidateFacebookMergeResponse);
    }
}
