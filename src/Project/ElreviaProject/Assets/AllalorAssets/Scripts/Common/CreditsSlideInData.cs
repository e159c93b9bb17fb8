/// <summary>
/// Slide-in data whose only job is to report the credits slide-in screen type.
/// </summary>
public class CreditsSlideInData : AbstractSlideInData
{
    public CreditsSlideInData() : base()
    {
    }
    
    public override EScreens.SlideInContent GetSlideInType()
    {
        return EScreens.SlideInContent.CreditsSlideInScreen;
    }
}
