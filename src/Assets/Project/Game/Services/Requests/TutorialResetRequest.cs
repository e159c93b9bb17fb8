/// <summary>
/// POST request to EResourceURL.ProfileTutorialResete, parsed as TutorialResetResponce, with the
/// same argument-less string.Format.
/// </summary>
public class TutorialResetRequest: AbstractPostRequest
{
    public TutorialResetRequest() : base()
    {
		mResourceURL = string.Format(EResourceURL.ProfileTutorialResete);
        mResponseType = typeof(TutorialResetResponce);
    }
}
