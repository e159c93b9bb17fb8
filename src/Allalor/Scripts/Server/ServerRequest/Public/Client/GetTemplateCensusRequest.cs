/// <summary>
/// An unauthenticated GET of the template resource, parsed as GetTemplateCensusResponse.
/// </summary>
public class GetTemplateCensusRequest : AbstractGetRequest
{
	public GetTemplateCensusRequest ()
	{
		mResourceURL = EResourceURL.Template;
		mResponseType = typeof(GetTemplateCensusResponse);
		
		mIsAuthenticationRequired = false;
	}
}
