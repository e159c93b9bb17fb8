/*
 * POST request naming one challenge by id at ChallengeHide, answered by the field-less
 * HideCompletedChallengeResponse.
 */
using FullSerializer;

public class HideCompletedChallengeRequest : AbstractPostRequest
{
    [fsProperty("challengeId")]
    public int ChallengeId;
    public HideCompletedChallengeRequest()
    {
        mResourceURL = EResourceURL.ChallengeHide;

        mResponseType = typeof(HideCompletedChallengeResponse);
    }
}
