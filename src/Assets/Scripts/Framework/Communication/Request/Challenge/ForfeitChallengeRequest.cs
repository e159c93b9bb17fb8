/*
 * POST request naming one challenge by id at ChallengeForfeit, answered by the field-less
 * ForfeitChallengeResponse.
 */
using FullSerializer;

public class ForfeitChallengeRequest : AbstractPostRequest
{
    [fsProperty("challengeId")]
    public int ChallengeId;

    public ForfeitChallengeRequest()
    {
        mResourceURL = EResourceURL.ChallengeForfeit;

        mResponseType = typeof(ForfeitChallengeResponse);
    }
}
