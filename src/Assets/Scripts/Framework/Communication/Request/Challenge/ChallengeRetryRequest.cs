/*
 * POST request that sends only the receiver's score to ChallengeRetry, answered by
 * ChallengeRetryResponse.
 */
using FullSerializer;

public class ChallengeRetryRequest : AbstractPostRequest
{
    [fsProperty("receiverScore")]
    public int ReceiverScore;

    public ChallengeRetryRequest()
    {
        mResourceURL = EResourceURL.ChallengeRetry;
        
        mResponseType = typeof(ChallengeRetryResponse);
    }
}
