using BelmeZa;


/// <summary>
/// Represents the request that is send to the server when the client wants to cancel the pending Challenge.
/// </summary>
public class CancelChallengeRequest : AbstractPostRequest
{
	/// <summary>
	/// Initializes a new instance of the <see cref="CancelChallengeRequest"/> class.
	/// </summary>
	public CancelChallengeRequest()
		:base()
	{
		// Binds this request to the cancel endpoint and names CancelChallengeResponse as the type
		// of its reply.
		mResourceURL = EResourceURL.ChallengeCancel;
		mResponseType = typeof( CancelChallengeResponse );
	}
	
	
}
