/*
 * One friend entry as read from the server: ids, experience, last authentication, a Facebook
 * friend flag, email and names, with each field bound to the JSON key named in its fsProperty
 * attribute.
 */
using FullSerializer;

using System;

public class FriendData
{
    [fsProperty("userId")]
    public readonly long UserId;

    [fsProperty("facebookId")]
    public readonly string FacebookId;

    [fsProperty("xp")]
    public readonly int Experience;

    [fsProperty("lastAuth")]
    public readonly DateTime LastAuthentication;

    [fsProperty("isFacebookFriend")]
    public readonly bool IsFacebookFriend;

    [fsProperty("email")]
    public readonly string Email;

    [fsProperty("firstName")]
    public readonly string FirstName;

    [fsProperty("lastName")]
    public readonly string LastName;
}
