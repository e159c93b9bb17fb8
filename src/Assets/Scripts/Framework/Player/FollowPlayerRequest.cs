/*
 * A post body carrying a player id, sent to the FriendsAdd resource and answered with a
 * FollowPlayerResponse.
 */
using FullSerializer;

public class FollowPlayerRequest : AbstractPostRequest
{
    [fsProperty("playerId")]
    public string PlayerId;

    public FollowPlayerRequest()
    {
        mResourceURL = EResourceURL.FriendsAdd;
        mResponseType = typeof(FollowPlayerResponse);
    }
}
