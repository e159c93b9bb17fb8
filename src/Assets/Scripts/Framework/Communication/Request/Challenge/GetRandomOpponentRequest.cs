/*
 * GET request to ChallengeOpponent that carries an opponent id; its reply describes one player's
 * ids, name and xp.
 */
using FullSerializer;

public class GetRandomOpponentRequest : AbstractGetRequest
{
	[fsProperty("opponentId")]
	public long OpponentId;
	
	public GetRandomOpponentRequest()
	{
        mResourceURL = EResourceURL.ChallengeOpponent;
        
		mResponseType = typeof(GetRandomOpponentResponse);
	}
}
