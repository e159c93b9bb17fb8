using BelmeZa;
using MiniJSON;

/// <summary>
/// Represents a Response to the <see cref="CancelChallengeRequest"/>.
/// </summary>
public class CancelChallengeResponse : AbstractResponse
{
	/// <summary>
	/// Initializes a new instance of the <see cref="CancelChallengeResponse"/> class.
	/// </summary>
	public CancelChallengeResponse()
		:base()
	{
	}
}
