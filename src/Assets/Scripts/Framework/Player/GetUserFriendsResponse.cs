/*
 * Reply to GetUserFriendsRequest, carrying friend entries under the key friends.
 */
using FullSerializer;

using System.Collections.Generic;

public class GetUserFriendsResponse : AbstractResponse
{
    [fsProperty("friends")]
    public List<FriendData> FriendsList;
}
