/*
 * Handles the pause popup's buttons: how-to-play and settings open slide-ins on the popups layer,
 * quit hands off to the challenge flow, and resume or the back button close the popup with an Okay
 * result through the slide-out animation.
 */
using UnityEngine;

[RequireComponent(typeof(PausePopupView))]
public class PausePopupController : PopupSlideController
{
    #region UI functions
    public void OnHowToPlayButtonClicked(GameObject aGameObject)
    {
        HowToPlaySlideInData data = new HowToPlaySlideInData();
        data.TargetLayer = SlingoScreenManager.Instance.GetLayerByName(ELayers.Popups.ToString());
        SlideInManager.Instance.ShowSlideIn(data);
    }

    public void OnSettingsButtonClicked(GameObject aGameObject)
    {
        OptionsSlideInData data = new OptionsSlideInData();
        data.TargetLayer = SlingoScreenManager.Instance.GetLayerByName(ELayers.Popups.ToString());
        SlideInManager.Instance.ShowSlideIn(data);
    }

    public void OnQuitButtonClicked(GameObject aGameObject)
    {
        ChallengeModule.Instance.ChallengeFlowController.CancelOrForfeitWithPermission();
    }

    public void OnResumeButtonClicked(GameObject aGameObject)
    {
        // The result is stored first because it is only delivered once the slide-out has finished.
        mPopupResult = EPopupResult.Okay;
        TweenOut();
    }
    #endregion

    #region BasePopupController override
    public override void ExecuteBackButton()
    {
        mPopupResult = EPopupResult.Okay;
        TweenOut();
    }
    #endregion
}
