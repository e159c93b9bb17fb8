/*
 * Runs the how-to-play slide-in. It logs a "start" analytics event when it wakes and an "end"
 * event when it exits. It opens in tutorial state only when shown from the login screen. The play
 * button exits and moves to the lobby, and the reset option asks for confirmation in a popup
 * before resetting the tutorial.
 */
using BelmeZa;
using UnityEngine;

[RequireComponent(typeof(HowToPlaySlideInView))]
public class HowToPlaySlideInController : SlideInContentController
{
	protected override void OnAwake()
	{
		base.OnAwake();

		var aPellaNoBIExtensionArgs = VELNOROHandler.GetSharedExtensionData();
		MonoSingleton<AdModule>.Instance.PellaNoBI.LogEvent(EGHBIEvent.HowTo, "start", "-", "-", aPellaNoBIExtensionArgs);
		// TUTORIAL applies only when the current game screen is the login screen. From any other
		// screen the state is DEFAULT.
		EHowToPlayScreenState aScreenState = SlingoScreenManager.Instance.CurrentGameScreen == EScreens.Game.LoginScreen ? EHowToPlayScreenState.TUTORIAL : EHowToPlayScreenState.DEFAULT;
		((HowToPlaySlideInView)mPopupView).SetScreenState(aScreenState);
    }

	private void Exit()
	{
		// The back button and the play button both exit through here, so each one logs the "end"
		// event once.
		TweenOut();

		var aPellaNoBIExtensionArgs = VELNOROHandler.GetSharedExtensionData();
		MonoSingleton<AdModule>.Instance.PellaNoBI.LogEvent(EGHBIEvent.HowTo, "end", "-", "-", aPellaNoBIExtensionArgs);
	}

	public void OnBackButtonClicked()
	{
		Exit();
	}

	public void OnResetTutorial(GameObject target)
	{
		ConfirmationPopupData aData = new ConfirmationPopupData();
		aData.ButtonCancelLocalizationId = EGeneralStringId.GetLocalizationId(EGeneralStringId.GENERAL_CANCEL);
		aData.ButtonOkayLocalizationId = EGeneralStringId.GetLocalizationId(EGeneralStringId.GENERAL_OKAY);
		aData.MessageLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_LABEL_RESETTUTORIAL);
		aData.TitleLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_TITLE_RESETTUTORIAL);
		// The popup's result goes to OnPopupClosed, which resets the tutorial only when the result
		// is Okay.
		aData.PopupClosedCallback = (aPopupResult) => { OnPopupClosed(aPopupResult); };
		MonoSingleton<PopupManager>.Instance.ShowPopup(aData);
	}

	public void OnPlayButtonClicked(GameObject target)
	{
		Exit();
		// Exits first, so the slide-in tweens out and logs its end event before the screen changes
		// to the lobby.
		SlingoScreenManager.Instance.ChangeScreen(EScreens.Game.LobbyScreen);
	}

	private void OnPopupClosed(EPopupResult aResult)
	{
		if (aResult == EPopupResult.Okay)
		{
			MonoSingleton<FtueModule>.Instance.ResetTutorial();
		}
	}
}
