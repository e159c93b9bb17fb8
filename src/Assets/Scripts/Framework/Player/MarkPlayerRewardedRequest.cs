/*
 * Posts Facebook ids under the key facebookIds to the FBMarkRewardedIDs resource, answered by a
 * MarkPlayerRewardedResponse.
 */
using FullSerializer;

using System.Collections.Generic;

public class MarkPlayerRewardedRequest : AbstractPostRequest
{
    [fsProperty("facebookIds")]
    public List<string> FacebookIds;

    public MarkPlayerRewardedRequest()
    {
        mResourceURL = EResourceURL.FBMarkRewardedIDs;
        mResponseType = typeof(MarkPlayerRewardedResponse);
    }
}
