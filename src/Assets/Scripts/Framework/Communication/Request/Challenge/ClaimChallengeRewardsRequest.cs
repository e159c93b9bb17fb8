/*
 * POST request naming one challenge by int id at ChallengeReward; the reply is
 * ClaimChallengeRewardsResponse, which holds two item lists.
 */
using FullSerializer;

public class ClaimChallengeRewardsRequest : AbstractPostRequest
{
    [fsProperty("challengeId")]
    public int ChallengeId;

    public ClaimChallengeRewardsRequest()
    {
        mResourceURL = EResourceURL.ChallengeReward;
        
        mResponseType = typeof(ClaimChallengeRewardsResponse);
    }
}
