using UnityEngine;

using BelmeZa;

/// <summary>
/// GenericMessage popup controller.
/// Responds to user input and returns an EPopupResult.
/// The EPopupResult of the specific popup must be checked to perfom the correct action.
/// </summary>
[RequireComponent(typeof(GenericMessagePopupView))]
public class GenericMessagePopupController : PopupSlideController
{
	#region Exposed

	#endregion

	#region Non-exposed

	#endregion

    #region Buttons

    public void OnOkayButtonClicked(GameObject aGameObject)
    {
        mPopupResult = EPopupResult.Okay;

        // With KeepPopupOpen, Okay closes the popup at once through ClosePopup instead of the
        // slide-out tween.
        bool l_KeepPopupOpen = (PopupData as GenericMessagePopupData).KeepPopupOpen;
        
        if(l_KeepPopupOpen)
        {
            ClosePopup(mPopupResult);
        }
        else
        {
            TweenOut();
        }
    }

    #endregion

	#region Unity.PopupSlideController Impl

	protected override void OnTweenInComplete()
	{
		base.OnTweenInComplete();

		// Auto-close runs only from Wait and with a duration above zero. A zero duration disables
		// it.
		if ( mPopupModel.SlideState == PopupSlideModel.ESlideState.Wait && mPopupData.AutoCloseDuration > 0f )
		{
			MonoSingleton<AppManager>.Instance.DelayCall(AutomaticallyClosePopup, mPopupData.AutoCloseDuration);
		}
	}

	private void AutomaticallyClosePopup()
	{
		// Checked again when the delay fires, so a popup already closed or sliding is left alone.
		if ( mPopupModel != null && mPopupModel.SlideState == PopupSlideModel.ESlideState.Wait )
		{
			mPopupResult = mPopupData.AutoClosePopupResult;
			TweenOut();
		}
	}

	#endregion
}
