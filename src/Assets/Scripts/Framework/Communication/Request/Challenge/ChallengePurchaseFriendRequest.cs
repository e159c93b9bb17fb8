/// <summary>
/// POST request with no fields of its own, sent to ChallengePurchaseFriend.
/// </summary>
public class ChallengePurchaseFriendRequest : AbstractPostRequest
{
    public ChallengePurchaseFriendRequest()
    {
        mResourceURL = EResourceURL.ChallengePurchaseFriend;

        mResponseType = typeof(ChallengePurchaseFriendResponse);
    }

}
