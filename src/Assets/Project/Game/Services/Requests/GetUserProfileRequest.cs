/// <summary>
/// GET request for EResourceURL.Profile whose reply is parsed into GetUserProfileResponse.
/// </summary>
public class GetUserProfileRequest : AbstractGetRequest
{
    public GetUserProfileRequest()
        : base()
    {
        mResourceURL = EResourceURL.Profile;
        mResponseType = typeof(GetUserProfileResponse);
    }
}
