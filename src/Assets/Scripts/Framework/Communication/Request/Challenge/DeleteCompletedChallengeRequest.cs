/*
 * POST request naming one challenge by int id at ChallengeDelete; its reply is read as
 * HideCompletedChallengeResponse.
 */
using FullSerializer;

public class DeleteCompletedChallengeRequest : AbstractPostRequest
{
    [fsProperty("challengeId")]
    public int ChallengeId;
    public DeleteCompletedChallengeRequest()
    {
        mResourceURL = EResourceURL.ChallengeDelete;

        mResponseType = typeof(HideCompletedChallengeResponse);
    }
}
