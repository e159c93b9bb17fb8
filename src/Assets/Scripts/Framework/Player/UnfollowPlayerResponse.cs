/*
 * Reply to UnfollowPlayerRequest, carrying the friend list under the key friends.
 */
using FullSerializer;

using System.Collections.Generic;

public class UnfollowPlayerResponse : AbstractResponse
{
    [fsProperty("friends")]
    public List<FriendData> FriendsList;
}
