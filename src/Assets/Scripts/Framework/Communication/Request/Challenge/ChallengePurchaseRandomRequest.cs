/// <summary>
/// POST request with no fields of its own, answered by ChallengePurchaseRandomResponse.
/// </summary>
public class ChallengePurchaseRandomRequest : AbstractPostRequest
{
    public ChallengePurchaseRandomRequest()
    {
        mResourceURL = EResourceURL.ChallengePurchaseRandom;
        
        mResponseType = typeof(ChallengePurchaseRandomResponse);
    }
}
