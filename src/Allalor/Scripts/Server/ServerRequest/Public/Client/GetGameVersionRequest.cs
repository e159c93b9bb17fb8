/*
 * An unauthenticated GET of the client-version resource, parsed into GetGameVersionResponse.
 */
using FullSerializer;

public class GetGameVersionRequest : AbstractGetRequest
{
	public GetGameVersionRequest()
	{
		mResourceURL = EResourceURL.ClientVersion;
		mResponseType = typeof(GetGameVersionResponse);
		
		mIsAuthenticationRequired = false;
	}
}
