/// <summary>
/// POST request with no fields of its own, whose reply is read as
/// ChallengePurchaseFriendResponseResponse.
/// </summary>
public class ChallengePurchaseFriendResponseRequest : AbstractPostRequest
{
    public ChallengePurchaseFriendResponseRequest()
    {
        mResourceURL = EResourceURL.ChallengePurchaseFriendResponse;

        mResponseType = typeof(ChallengePurchaseFriendResponseResponse);
    }

}
