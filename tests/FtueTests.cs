using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityStubs;
using Xunit;

// The tutorials: the game's managers (Boot.prefab's list), an email account signed in and the templates loaded (FtueModule
// reads the saved steps then), then a step validated through FtueModule, shown in the tutorial popup and completed by a tap.
public abstract class FtueSession : IDisposable
{
	private readonly GameServer.GameServerHost mServer;
	private readonly List<GameObject> mObjects = new List<GameObject>();

	protected FtueSession()
	{
		Application.SetPersistentDataPath(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ftue-" + System.IO.Path.GetRandomFileName()));
		mServer = Engine.StartServer();
		Resources.Load<ScriptableObject>("Config/PopupGameConfiguration");
		Engine.BootScene(mObjects);
		BelmeZa.MonoSingleton<ProfileModule>.Instance.ToString();
		Engine.Frames(1);

		// Signed up and in, the profile (tutorial flag) and the templates (FtueModule loads the saved steps).
		AuthenticationModule.Instance.CreateEmailUserAccount("ftue@example.com", "secret");
		EConnectionErrorCode? connected = null;
		AuthenticationModule.Instance.OnEmailUserAccountCreated += (aCode, aResponse) =>
			AuthenticationModule.Instance.AuthenticateAsEmailUser(new AuthenticateEmailRequest { Email = "ftue@example.com", Password = "secret" });
		AuthenticationModule.Instance.OnConnectionComplete += aCode => connected = aCode;
		Engine.RunUntil(() => connected != null);
		EProfileErrorCode? profile = null;
		ProfileModule.Instance.OnUserProfileFetched += aCode => profile = aCode;
		ProfileModule.Instance.FetchUserProfile();
		Engine.RunUntil(() => profile != null);
		Engine.FetchTemplates();
	}

	public void Dispose()
	{
		foreach (GameObject go in mObjects) UnityEngine.Object.Destroy(go);
		Engine.Frames(2);
		mServer.Dispose();
	}

	// Shows the Profile step in the tutorial popup and taps the popup after the half second its actions wait for.
	protected static TutorialPopupView RunProfileStep()
	{
		AbstractTutorial step = FtueModule.Instance.ValidateTutorialStep(ETutorial.Profile, new Rect(100, 100, 200, 200));
		Assert.IsType<ProfileTutorial>(step);
		TutorialPopupView view = null;
		Engine.RunUntil(() => (view = UnityEngine.Object.FindObjectOfType<TutorialPopupView>()) != null);
		Engine.Frames(20);
		Assert.True(FtueModule.Instance.IsTutorialStepInProgress);
		Assert.NotEqual("", view.m_CharacterContainer.GetComponentInChildren<TutorialBubble>().m_BubbleLabel.text);
		Assert.True(view.m_BlockerNoHole.activeSelf);
		PlayerInput.Run("click", ScreenDump.PathOf(view.m_BlockerNoHole));
		// Done by the tap, well before the step's own 10 s timer.
		Engine.Frames(5);
		Assert.True(FtueModule.Instance.IsTutorialCompleted(ETutorial.Profile));
		return view;
	}
}

// Each in its own process (the save registrations are static, as in one run of the app).
public class FtueTests : FtueSession
{
	[Fact]
	public void StepCompletesOnATapIsSavedAndDoesNotStartAgain()
	{
		TutorialPopupView view = RunProfileStep();
		Assert.False(FtueModule.Instance.IsTutorialStepInProgress);
		Assert.True(view == null || !view.gameObject.activeInHierarchy);

		// Saved: the file read back over a changed memory copy.
		LocalTutorialData saves = LocalSaveManager.Instance.TutorialData;
		saves.UpdateTutorialStep(ETutorial.Profile, false);
		BelmeZa.ProfileManager.InstanceQuick.LoadDataFromFile("TutorialData", false);
		Assert.True(saves.TutorialStepStatus[ETutorial.Profile]);

		FtueModule.Instance.LoadTutorialStatus();
		Assert.Null(FtueModule.Instance.ValidateTutorialStep(ETutorial.Profile, new Rect(100, 100, 200, 200)));
		Assert.False(FtueModule.Instance.IsTutorialStepInProgress);
	}
}

public class FtueHoleTests : FtueSession
{
	[Fact]
	public void StepWithAHoleCompletesOnAPressInsideIt()
	{
		// As the lobby starts it over its New Game button: the blocker's hole and an action collider there.
		Camera camera = new GameObject("Camera").AddComponent<Camera>();
		AbstractTutorial step = FtueModule.Instance.InitTutorialFromScreen(ETutorial.NewGame, Vector3.zero, 200, 100, camera);
		Assert.IsType<NewGameTutorial>(step);
		TutorialPopupView view = null;
		Engine.RunUntil(() => (view = UnityEngine.Object.FindObjectOfType<TutorialPopupView>()) != null);
		Engine.Frames(20);
		Assert.True(view.m_BlockerWithHole.activeSelf);
		Assert.Equal(255, view.m_BlockerHole.width);
		PlayerInput.Run("click", ScreenDump.PathOf(view.m_ActionContainer.GetChild(0).gameObject));
		Engine.Frames(5);
		Assert.True(FtueModule.Instance.IsTutorialCompleted(ETutorial.NewGame));
		Assert.False(FtueModule.Instance.IsTutorialStepInProgress);
		UnityEngine.Object.Destroy(camera.gameObject);
	}
}

public class FtueCompletionTests : FtueSession
{
	[Fact]
	public void LastStepTellsTheServerTheTutorialIsComplete()
	{
		for (int i = 1; i < 46; i++)
			if ((ETutorial)i != ETutorial.Profile) LocalSaveManager.Instance.TutorialData.UpdateTutorialStep((ETutorial)i, true);
		RunProfileStep();
		Assert.True(FtueModule.Instance.IsAllTutorialCompleted());

		// The server's profile now says the tutorial is done: FtueModule is turned off on the next fetch.
		Engine.Frames(30);
		EProfileErrorCode? profile = null;
		ProfileModule.Instance.OnUserProfileFetched += aCode => profile = aCode;
		ProfileModule.Instance.FetchUserProfile();
		Engine.RunUntil(() => profile != null);
		Assert.True(ProfileModule.Instance.UserProfile.IsTutorialCompleted);
		Assert.False(FtueModule.Instance.m_TutorialNotCompleted);
	}
}

public class FtueReelTests : FtueSession
{
	[Fact]
	public void SuperJokerBonusStepShowsAndSavesItsOwnTutorial()
	{
		// As the match settings start it over a reel with a super joker bonus.
		Camera camera = new GameObject("Camera").AddComponent<Camera>();
		AbstractTutorial step = FtueModule.Instance.InitTutorialFromScreen(ObreVik.TutorialConverter.ToETutorial(EMatchModifierType.BonusSuperJoker), Vector3.zero, 300, 300, camera);
		Assert.IsType<PositiveReelBonusSuperJoker>(step);
		TutorialPopupView view = null;
		Engine.RunUntil(() => (view = UnityEngine.Object.FindObjectOfType<TutorialPopupView>()) != null);
		Engine.Frames(20);
		Assert.Equal(EFtueStringId.GetString(EFtueStringId.FTUE_STEP_POSSUPJOKER), view.m_CharacterContainer.GetComponentInChildren<TutorialBubble>().m_BubbleLabel.text);
		PlayerInput.Run("click", ScreenDump.PathOf(view.m_ActionContainer.GetChild(0).gameObject));
		Engine.Frames(5);
		Assert.True(FtueModule.Instance.IsTutorialCompleted(ETutorial.PositiveReel_BonusSuperJoker));
		Assert.False(FtueModule.Instance.IsTutorialCompleted(ETutorial.PositiveReel_BonusJoker));
		UnityEngine.Object.Destroy(camera.gameObject);
	}
}
