/*
 * Closes the weekly stats popup with an Okay result when Continue is pressed, and once the popup
 * has slid in, schedules an automatic close after the configured duration.
 */
using UnityEngine;
using BelmeZa;

[ RequireComponent( typeof( WeeklyStatsPopupView ) ) ]
public class WeeklyStatsPopupController : PopupSlideController
{
    public WeeklyStatsPopupController()
    {
    }
    
    public void OnContinueButtonClicked( GameObject aGameObject )
    {
        mPopupResult = EPopupResult.Okay;
        TweenOut();
    }

    protected override void OnTweenInComplete()
    {
        base.OnTweenInComplete();
        // Close automatically if needed
        if( mPopupModel.SlideState == PopupSlideModel.ESlideState.Wait
           && mPopupData.AutoCloseDuration > 0 )
        {
            // A duration of zero or less disables the automatic close.
            MonoSingleton<AppManager>.Instance.DelayCall( AutomaticallyClosePopup, mPopupData.AutoCloseDuration );           
        }
    }

    /// <summary>
    /// The state is rechecked when the delay fires, because Continue may already have closed the
    /// popup.
    /// </summary>
    private void AutomaticallyClosePopup()
    {
        // Take care of the fact the view might be closed already
        if( mPopupModel != null && mPopupModel.SlideState == PopupSlideModel.ESlideState.Wait )
        {
            mPopupResult = mPopupData.AutoClosePopupResult;
            TweenOut();
        }
    }
}
