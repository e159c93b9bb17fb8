/*
 * POST request naming one challenge by id at ChallengeExtends, answered by the field-less
 * ExtendsChallengeResponse.
 */
using FullSerializer;

public class ExtendsChallengeRequest : AbstractPostRequest
{
    [fsProperty("challengeId")]
    public int ChallengeId;

    public ExtendsChallengeRequest()
    {
        mResourceURL = EResourceURL.ChallengeExtends;

        mResponseType = typeof(ExtendsChallengeResponse);
    }
}
