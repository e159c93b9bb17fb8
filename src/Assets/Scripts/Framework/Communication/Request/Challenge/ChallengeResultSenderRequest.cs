/// <summary>
/// Sender-side result report with the same two scores but its own endpoint.
/// </summary>
public class ChallengeResultSenderRequest : ChallengeResultRequest
{
	public ChallengeResultSenderRequest()
	{
        mResourceURL = EResourceURL.ChallengeResultSender;

		mResponseType = typeof(ChallengeResultResponse);
	}
}
