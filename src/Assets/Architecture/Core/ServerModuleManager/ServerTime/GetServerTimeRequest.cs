/// <summary>
/// GET request for the Time resource; the reply is parsed as GetServerTimeResponse.
/// </summary>
public class GetServerTimeRequest : AbstractGetRequest {
	public GetServerTimeRequest() {
		mResourceURL = EResourceURL.Time;
		mResponseType = typeof(GetServerTimeResponse);
	}
}
