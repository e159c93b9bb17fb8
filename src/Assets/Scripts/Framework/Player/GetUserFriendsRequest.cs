/*
 * Posts a list of Facebook ids under the key friendsList to the Friends resource, and the reply is
 * read as a GetUserFriendsResponse.
 */
using FullSerializer;

using System.Collections.Generic;

public class GetUserFriendsRequest : AbstractPostRequest
{
    [fsProperty("friendsList")]
    public List<string> FacebookIdList;

    public GetUserFriendsRequest()
    {
        mResourceURL = EResourceURL.Friends;
        mResponseType = typeof(GetUserFriendsResponse);
    }
}
