/*
 * Applies a new password for an email account. Okay reads the password from the view, asks
 * AuthenticationModule to change it behind a waiting indicator, and on success saves the new login
 * data locally and slides the popup out. Cancel records its result and slides out at once.
 */
using UnityEngine;

/// <summary>
/// ChangePassword popup controller.
/// Responds to user input and returns an EPopupResult.
/// The EPopupResult of the specific popup must be checked to perfom the correct action.
/// </summary>
[RequireComponent(typeof(ChangePasswordPopupView))]
public class ChangePasswordPopupController : PopupSlideController
{
	#region Non-exposed

	/// <summary>
	/// Kept between the request and its callback so the saved login data uses the same password
	/// that was sent.
	/// </summary>
	private string mNewPassword;

	#endregion

	#region Buttons

	public void OnCancelButtonClicked()
	{
		// Popup Result.
		mPopupResult = EPopupResult.Cancel;
		
		// Slide out the popup.
		TweenOut();
	}

	public void OnOkayButtonClicked()
	{
		mPopupResult = EPopupResult.Okay;

        RequestPasswordModification();
    }

	#endregion

	#region Queries

    private void RequestPasswordModification()
    {
        BelmeZa.MonoSingleton<WaiterManager>.Instance.DisplayWaiter(EScreens.Waiter.BasicWaiter);

        mNewPassword = (mView as ChangePasswordPopupView).InputLabelText;
		// Subscribed before the call so the result is caught even if it arrives during
		// ChangeEmailUserPassword.
		BelmeZa.MonoSingleton<AuthenticationModule>.Instance.OnEmailUserPasswordChanged += OnEmailPasswordChanged;
		BelmeZa.MonoSingleton<AuthenticationModule>.Instance.ChangeEmailUserPassword(mNewPassword);
    }

    private void OnEmailPasswordChanged(EAuthenticationErrorCode aErrorCode)
    {
		// The handler unsubscribes and the waiter is hidden first, whatever the outcome, so each
		// request is handled once.
		BelmeZa.MonoSingleton<AuthenticationModule>.Instance.OnEmailUserPasswordChanged -= OnEmailPasswordChanged;
		BelmeZa.MonoSingleton<WaiterManager>.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);

        if(aErrorCode == EAuthenticationErrorCode.Success)
        {
            LocalLoginData aLoginCredentials = BelmeZa.MonoSingleton<LocalSaveManager>.Instance.LoginData;
			BelmeZa.MonoSingleton<LocalSaveManager>.Instance.LoginData.UpdateValues(ELoginProcessType.Email, aLoginCredentials.EmailAddress, new Juggler(mNewPassword).ToString());
			BelmeZa.MonoSingleton<LocalSaveManager>.Instance.LoginData.Save();
			TweenOut();
        }
        else
        {
			// On failure a generic error is shown and the popup stays open with its inputs.
			BelmeZa.MonoSingleton<PopupManager>.Instance.DisplayGenericError(null, aErrorCode);
        }
    }
	#endregion
}
