/*
 * Describes the POST body for challenging a friend, sent with ChallengeFriendResponse as the
 * expected reply. It carries the target's ids, the sender's score, a seed and per-stat counts,
 * each under its JSON key.
 */
using System.Collections.Generic;
using FullSerializer;

public class ChallengeFriendRequest : AbstractPostRequest
{
    [fsProperty("receiverFacebookId")]
    public string ReceiverFacebookId;

    [fsProperty("receiverUserId")]
    public string ReceiverUserId;

    [fsProperty("senderScore")]
    public int SenderScore;

    [fsProperty("seed")]
    public int Seed;

    [fsProperty("gameStats")]
    public Dictionary<string, int> GameStats;

    public ChallengeFriendRequest()
    {
        mResourceURL = EResourceURL.ChallengeFriend;
        
        mResponseType = typeof(ChallengeFriendResponse);
    }
}
