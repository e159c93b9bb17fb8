using UnityEngine;

/// <summary>
/// About popup controller.
/// Responds to user input and returns an EPopupResult.
/// The EPopupResult of the specific popup must be checked to perfom the correct action.
/// </summary>
[RequireComponent(typeof(AboutPopupView))]
public class AboutPopupController : PopupSlideController
{
	#region Exposed

	#endregion

	#region Non-exposed

	#endregion

	#region Buttons

    /// <summary>
    /// The result is recorded before sliding out, so it is already set when the popup closes.
    /// </summary>
    public void OnOkayButtonClicked(GameObject aGameObject)
	{
		// Popup Result.
		mPopupResult = EPopupResult.Okay;

		// Slide out the popup.
		TweenOut();
	}

	#endregion
}
