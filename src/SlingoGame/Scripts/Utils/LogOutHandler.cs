/*
 * Runs the sign-out flow: a confirmation popup, then a server sign-out behind a basic waiter, then
 * clearing saved login data and the Facebook session. If the server asks for a password reset,
 * saved login data is cleared and a change-password popup can restart the sign-out. Each path that
 * ends raises OnLogOutProcessComplete once, and IsLogOutComplete tells success from cancellation.
 */
using System;
using global::BelmeZa;

public class LogOutHandler : IDestroyable
{
	private bool mIsLogOutComplete;
	public event Action<LogOutHandler> OnLogOutProcessComplete;

	public void Destroy()
	{
		// Drops every subscriber so a late completion reaches no one.
		this.OnLogOutProcessComplete = null;
	}

	public bool IsLogOutComplete
	{
		get
		{
			return this.mIsLogOutComplete;
		}
	}

	public void LogOut()
	{
		this.LaunchLogOutProcess();
	}

	private void LaunchLogOutProcess()
	{
		ConfirmationPopupData confirmationPopupData = new ConfirmationPopupData();
		confirmationPopupData.TitleLocalizationId = EGeneralStringId.GetLocalizationId(EGeneralStringId.GENERAL_LOGOUT_TITLE);
		confirmationPopupData.MessageLocalizationId = EGeneralStringId.GetLocalizationId(EGeneralStringId.GENERAL_LOGOUT_DESC);
		confirmationPopupData.ButtonOkayLocalizationId = EGeneralStringId.GetLocalizationId(EGeneralStringId.GENERAL_OKAY);
		confirmationPopupData.ButtonCancelLocalizationId = EGeneralStringId.GetLocalizationId(EGeneralStringId.GENERAL_CANCEL);
		confirmationPopupData.PopupClosedCallback = new Action<EPopupResult>(this.OnConfirmationPopupClosed);
		MonoSingleton<PopupManager>.Instance.ShowPopup(confirmationPopupData);
	}

	private void OnConfirmationPopupClosed(EPopupResult aPopupResult)
	{
		if (aPopupResult == EPopupResult.Okay)
		{
			MonoSingleton<WaiterManager>.Instance.DisplayWaiter(EScreens.Waiter.BasicWaiter);
			this.SignOutFromServer();
		}
		else
		{
			// Cancelling either popup reports the process as finished but not logged out.
			this.mIsLogOutComplete = false;
			this.RaiseLogOutProcessComplete();
		}
	}

	private void SignOutFromServer()
	{
		// Subscribes per attempt; the handler removes itself first, so retries after a password
		// reset don't stack handlers.
		MonoSingleton<AuthenticationModule>.Instance.OnUserSignedOut += new Action<EAuthenticationErrorCode>(this.OnUserSignedOut);
		MonoSingleton<AuthenticationModule>.Instance.SignUserOut(false);
	}

	private void OnUserSignedOut(EAuthenticationErrorCode aErrorCode)
	{
		MonoSingleton<AuthenticationModule>.Instance.OnUserSignedOut -= new Action<EAuthenticationErrorCode>(this.OnUserSignedOut);
		// The waiter shown before each attempt is hidden whatever the result.
		MonoSingleton<WaiterManager>.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);
		if (aErrorCode == EAuthenticationErrorCode.Success)
		{
			this.CompleteUserLogout();
		}
		else if (aErrorCode == EAuthenticationErrorCode.PasswordRequiresReset)
		{
			// Saved credentials are cleared before asking for a new password.
			MonoSingleton<LocalSaveManager>.Instance.LoginData.Clear();
			MonoSingleton<LocalSaveManager>.Instance.LoginData.Save();
			MonoSingleton<PopupManager>.Instance.ShowPopup(EScreens.Popup.ChangePasswordPopupScreen, new Action<EPopupResult>(this.OnChangePasswordPopupClosed));
		}
		else
		{
			// Errors other than a password reset still finish the local logout and report success.
			this.CompleteUserLogout();
		}
	}

	private void OnChangePasswordPopupClosed(EPopupResult aPopupResult)
	{
		if (aPopupResult == EPopupResult.Okay)
		{
			MonoSingleton<WaiterManager>.Instance.DisplayWaiter(EScreens.Waiter.BasicWaiter);
			this.SignOutFromServer();
		}
		else
		{
			this.mIsLogOutComplete = false;
			this.RaiseLogOutProcessComplete();
		}
	}

	private void CompleteUserLogout()
	{
		MonoSingleton<LocalSaveManager>.Instance.LoginData.Clear();
		MonoSingleton<LocalSaveManager>.Instance.LoginData.Save();
		MonoSingleton<FacebookModule>.Instance.LogOut();
		this.mIsLogOutComplete = true;
		this.RaiseLogOutProcessComplete();
	}

	private void RaiseLogOutProcessComplete()
	{
		if (this.OnLogOutProcessComplete != null)
		{
			// Passes itself so listeners can read IsLogOutComplete.
			this.OnLogOutProcessComplete(this);
		}
	}
}
