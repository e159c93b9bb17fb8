/*
 * Popup data for the tutorial popup screen, carrying the list of tutorials that are currently
 * active.
 */
using System.Collections.Generic;

public class TutorialPopupData : AbstractPopupData
{
    public List<AbstractTutorial> ActiveTutorialList;

    public TutorialPopupData()
    {

    }

    public override EScreens.Popup GetPopupType()
    {
        return EScreens.Popup.TutorialPopupScreen;
    }
}
