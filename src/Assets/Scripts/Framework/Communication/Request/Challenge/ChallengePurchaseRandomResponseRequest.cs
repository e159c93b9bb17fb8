/*
 * POST request with no fields of its own, sent to ChallengePurchaseRandomResponse and read back as
 * ChallengePurchaseRandomResponseResponse.
 */
using FullSerializer;


public class ChallengePurchaseRandomResponseRequest : AbstractPostRequest
{
    public ChallengePurchaseRandomResponseRequest()
    {
        mResourceURL = EResourceURL.ChallengePurchaseRandomResponse;

        mResponseType = typeof(ChallengePurchaseRandomResponseResponse);
    }
}
