/// <summary>
/// Field-less GET request to Challenge whose reply is a list of ChallengeEntry records.
/// </summary>
public class GetUserChallengesRequest : AbstractGetRequest
{
	public GetUserChallengesRequest()
    {
        mResourceURL = EResourceURL.Challenge;
        
		mResponseType = typeof(GetUserChallengesResponse);
	}
}
