/// <summary>
/// POST request to EResourceURL.ProfileTutorialComplete; string.Format gets no arguments, so a {0}
/// item in that URL would throw FormatException.
/// </summary>
public class TutorialCompleteRequest: AbstractPostRequest
{
    public TutorialCompleteRequest() : base()
    {
		mResourceURL = string.Format(EResourceURL.ProfileTutorialComplete);
        mResponseType = typeof(TutorialCompleteResponse);
    }
}
