/// <summary>
/// Confirmation popup controller.
/// Responds to user input and returns an EPopupResult.
/// The EPopupResult of the specific popup must be checked to perfom the correct action.
/// </summary>
public class ConfirmationPopupController : PopupSlideController
{
	#region Exposed

	#endregion

	#region Non-exposed

	#endregion

	#region Buttons

	/// <summary>
	/// Shared by both buttons. The view passes Okay or Cancel, and the result is set before the
	/// slide out.
	/// </summary>
	public void OnButtonClicked(EPopupResult aPopupResult)
	{
		// Popup Result.
		mPopupResult = aPopupResult;

		// Slide out the popup.
		TweenOut();
	}

	#endregion
}
