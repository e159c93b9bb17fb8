/*
 * POST body that closes a challenge: the challenge id, the receiver's score and per-stat counts.
 * It is sent to ChallengeComplete and answered by CompleteChallengeResponse, which holds two
 * reward lists.
 */
using System.Collections.Generic;
using FullSerializer;

public class CompleteChallengeRequest : AbstractPostRequest
{
    [fsProperty("challengeId")]
    public int ChallengeId;

    [fsProperty("receiverScore")]
    public int ReceiverScore;

    [fsProperty("gameStats")]
    public Dictionary<string, int> GameStats;

    public CompleteChallengeRequest()
    {
        mResourceURL = EResourceURL.ChallengeComplete;
        
        mResponseType = typeof(CompleteChallengeResponse);
    }
}
