/// <summary>
/// Receiver-side result report that reuses both scores from ChallengeResultRequest.
/// </summary>
public class ChallengeResultReceiverRequest : ChallengeResultRequest
{
	public ChallengeResultReceiverRequest()
	{
        mResourceURL = EResourceURL.ChallengeResultReceiver;
        
		mResponseType = typeof(ChallengeResultResponse);
	}
}
