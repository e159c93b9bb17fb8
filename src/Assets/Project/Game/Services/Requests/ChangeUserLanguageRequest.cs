/// <summary>
/// POST request whose URL is EResourceURL.ProfileLocale formatted with the language's short code;
/// the reply is parsed as ChangeUserLanguageResponse.
/// </summary>
public class ChangeUserLanguageRequest : AbstractPostRequest
{
    public ChangeUserLanguageRequest(ELanguage aLanguage) : base()
    {
		mResourceURL = string.Format(EResourceURL.ProfileLocale, aLanguage.ToShortCode());
        mResponseType = typeof(ChangeUserLanguageResponse);
    }
}
