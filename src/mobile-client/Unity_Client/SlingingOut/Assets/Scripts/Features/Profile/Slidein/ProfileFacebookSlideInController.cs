/*
 * Controls the profile slide-in. It unblocks the Profile tutorial while the panel is fully shown
 * and blocks it again after it leaves. The friends button waits for a friend challenge to be
 * created and then launches it, and the logout button runs a LogOutHandler. Both asynchronous
 * flows subscribe just before starting and unsubscribe inside their own callback, so each request
 * gets one response. Data and error popups come from ProfileFacebookSlideInModel.
 */
using UnityEngine;
using BelmeZa;

[RequireComponent(typeof(ProfileFacebookSlideInView))]
public class ProfileFacebookSlideInController : SlideInContentController
{
	protected override void CreateModel()
	{
		mModel = new ProfileFacebookSlideInModel();
	}

	private ProfileFacebookSlideInModel TypedModel{get{return mModel as ProfileFacebookSlideInModel;}}

	protected override void OnTweenInComplete()
	{
		base.OnTweenInComplete();
		
		FtueModule.Instance.BlockTutorial = false;

		if(FtueModule.Instance.IsTutorialEnabled && !FtueModule.Instance.IsTutorialCompleted(ETutorial.Profile))
		{
			// The tutorial starts only when tutorials are enabled and the Profile one is not yet
			// completed, once the panel has finished tweening in.
			FtueModule.Instance.InitTutorialFromScreen(ETutorial.Profile, new Vector3(0, 0, 0), 0, 0, m_ScreenCameras[0]);
		}
	}
	
	protected override void OnTweenOutComplete()
	{
		base.OnTweenOutComplete();
		
		FtueModule.Instance.BlockTutorial = true;
	}

	public void OnBackButtonClicked()
	{
		TweenOut();
	}

	public void OnFriendsButtonClicked(GameObject aGameObject)
	{
		MonoSingleton<WaiterManager>.Instance.DisplayWaiter(EScreens.Waiter.BasicWaiter);
		// Subscribe before CreateFriendChallenge so the ready event is not missed. The waiter
		// shown above is hidden in OnChallengeReady.
		ChallengeModule.Instance.ChallengeFlowController.OnChallengeReady += OnChallengeReady;
		ChallengeModule.Instance.ChallengeFlowController.CreateFriendChallenge();
	}

	private void OnChallengeReady(EChallengeErrorCode aErrorCode)
	{
		ChallengeModule.Instance.ChallengeFlowController.OnChallengeReady -= OnChallengeReady;
		MonoSingleton<WaiterManager>.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);
		
		// Success launches the challenge from the profile screen, Cancelled closes silently, and
		// any other code shows the model's error popup.
		if(aErrorCode == EChallengeErrorCode.Success)
		{
			ChallengeModule.Instance.ChallengeFlowController.LaunchChallenge(EScreens.Game.ProfileScreen);
		}
		else if(aErrorCode != EChallengeErrorCode.Cancelled)
		{
			TypedModel.DisplayErrorPopup();
		}
	}
	
	public void OnLogOutButtonClicked(GameObject aGameObject)
	{
		LogOutHandler logOutHandler = new LogOutHandler();
		logOutHandler.OnLogOutProcessComplete += OnLogOutProcessComplete;
		logOutHandler.LogOut();
	}

	private void OnLogOutProcessComplete(LogOutHandler aInstance)
	{
		aInstance.OnLogOutProcessComplete -= OnLogOutProcessComplete;
		// The result is read before Destroy, because the handler must not be used afterwards.
		bool isLogOutComplete = aInstance.IsLogOutComplete;
		aInstance.Destroy();

		if( isLogOutComplete)
		{
			SlingoScreenManager.Instance.ChangeScreen(EScreens.Game.TitleScreen);
		}
	}
}
