/// <summary>
/// A get request to the FBFriendsInvited resource, read back as an
/// IncentivizedFriendRewardResponse.
/// </summary>
public class IncentivizedFriendRewardRequest : AbstractGetRequest
{
    public IncentivizedFriendRewardRequest()
    {
        mResourceURL = EResourceURL.FBFriendsInvited;
        mResponseType = typeof(IncentivizedFriendRewardResponse);
    }
}
