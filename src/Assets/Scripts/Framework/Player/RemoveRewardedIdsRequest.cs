/*
 * Posts Facebook ids under the key facebookIds to the FBRemoveRewardedIDs resource, answered by a
 * RemoveRewardedIdsResponse.
 */
using FullSerializer;

using System.Collections.Generic;

public class RemoveRewardedIdsRequest : AbstractPostRequest
{
    [fsProperty("facebookIds")]
    public List<string> FacebookIds;

    public RemoveRewardedIdsRequest()
    {
        mResourceURL = EResourceURL.FBRemoveRewardedIDs;
        mResponseType = typeof(RemoveRewardedIdsResponse);
    }
}
