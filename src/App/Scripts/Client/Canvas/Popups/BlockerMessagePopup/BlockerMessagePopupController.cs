using UnityEngine;

/// <summary>
/// BlockerMessage popup controller.
/// Responds to user input and returns an EPopupResult.
/// The EPopupResult of the specific popup must be checked to perfom the correct action.
/// </summary>
[RequireComponent(typeof(BlockerMessagePopupView))]
public class BlockerMessagePopupController : PopupSlideController
{
	#region Exposed

	#endregion

	#region Non-exposed

	#endregion

	#region Unity.PopupSlideController Impl

    /// <summary>
    /// Auto-close is scheduled only when the popup has settled in Wait and the duration is above
    /// zero. With zero or less, it never closes on its own.
    /// </summary>
    protected override void OnTweenInComplete()
    {
        base.OnTweenInComplete();

        if ( mPopupModel.SlideState == PopupSlideModel.ESlideState.Wait && mPopupData.AutoCloseDuration > 0f )
        {
			BelmeZa.MonoSingleton<AppManager>.Instance.DelayCall(AutomaticallyClosePopup, mPopupData.AutoCloseDuration);
        }
    }

	private void AutomaticallyClosePopup()
	{
		// This is checked again when the delay fires. If the popup was already closed or is
		// sliding, the call does nothing, so an earlier close is not overridden.
		if ( mPopupModel != null && mPopupModel.SlideState == PopupSlideModel.ESlideState.Wait )
		{
			mPopupResult = mPopupData.AutoClosePopupResult;
			TweenOut();
		}
	}
	#endregion
}
