/*
 * Posts a list of Facebook ids under the key facebookIds to the FriendsIncentiveInvite resource
 * and expects an IncentivizedFriendInviteResponse.
 */
using FullSerializer;

using System.Collections.Generic;

public class IncentivizedFriendInviteRequest : AbstractPostRequest
{
    [fsProperty("facebookIds")]
    public List<string> FacebookIdList;

    public IncentivizedFriendInviteRequest()
    {
        mResourceURL = EResourceURL.FriendsIncentiveInvite;
        mResponseType = typeof(IncentivizedFriendInviteResponse);
    }
}
