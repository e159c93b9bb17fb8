/*
 * Posts a player id to the FriendsRemove resource, answered by an UnfollowPlayerResponse.
 */
using FullSerializer;

public class UnfollowPlayerRequest : AbstractPostRequest
{
    [fsProperty("playerId")]
    public string PlayerId;

    public UnfollowPlayerRequest()
    {
        mResourceURL = EResourceURL.FriendsRemove;
        mResponseType = typeof(UnfollowPlayerResponse);
    }
}
