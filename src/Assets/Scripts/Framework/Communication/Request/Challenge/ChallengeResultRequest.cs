/*
 * Abstract base holding the two scores shared by the sender and receiver result requests.
 */
using FullSerializer;


public abstract class ChallengeResultRequest : AbstractPostRequest
{
    [fsProperty("senderScore")]
    public int SenderScore;

    [fsProperty("receiverScore")]
    public int ReceiverScore;
}
