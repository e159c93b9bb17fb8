/*
 * Slide-in data whose only content is identifying itself as the Welcome slide-in screen.
 */
using UnityEngine;

public class WelcomeSlideInData : AbstractSlideInData
{
    public WelcomeSlideInData()
    {

    }

    #region IMPLEMENTATIONS DE ABSTRACTSLIDEDATA
    public override EScreens.SlideInContent GetSlideInType()
    {
        return EScreens.SlideInContent.WelcomeSlideInScreen;
    }
    #endregion
}
