using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// A match played on the match screen: signed in through the game's modules, a random challenge launched by MatchLauncher.
public class MatchTests
{
	private static readonly string[] Managers = { "ProfileManager", "LocalSaveManager", "SlingoPoolManager", "SlingoScreenManager", "UIManager",
		"PopupManager", "SlideInManager", "WaiterManager", "BackgroundManager", "HUDManager", "AdModule", "ServerComManager" };

	private static void RunUntil(Func<bool> aDone, int aFrames = 3000)
	{
		for (int i = 0; i < aFrames && !aDone(); i++)
		{
			Engine.Frames(1);
			Thread.Sleep(1);
		}
		Assert.True(aDone());
	}

	private static void SignUp(string aEmail)
	{
		EAuthenticationErrorCode? created = null;
		Action<EAuthenticationErrorCode, CreateEmailUserAccountResponse> onCreated = (aCode, aResponse) => created = aCode;
		AuthenticationModule.Instance.OnEmailUserAccountCreated += onCreated;
		AuthenticationModule.Instance.CreateEmailUserAccount(aEmail, "secret12");
		RunUntil(() => created != null);
		AuthenticationModule.Instance.OnEmailUserAccountCreated -= onCreated;
		Assert.Equal(EAuthenticationErrorCode.Success, created);

		EConnectionErrorCode? connected = null;
		Action<EConnectionErrorCode> onConnected = aCode => connected = aCode;
		AuthenticationModule.Instance.OnConnectionComplete += onConnected;
		AuthenticateEmailRequest request = new AuthenticateEmailRequest();
		request.Email = aEmail;
		request.Password = "secret12";
		AuthenticationModule.Instance.AuthenticateAsEmailUser(request);
		RunUntil(() => connected != null);
		AuthenticationModule.Instance.OnConnectionComplete -= onConnected;
		Assert.Equal(EConnectionErrorCode.Success, connected);
	}

	// Signs up an opponent and the player, fetches the player's data, creates a random challenge and launches the match.
	private static MatchController StartMatch(GameServer.GameServerHost aServer)
	{
		LocalizationTests.UseRepositoryResources();
		if (Environment.GetEnvironmentVariable("MATCH_LOG") != null) Application.logMessageReceived += (aText, aStack, aType) => System.IO.File.AppendAllText("/tmp/match_log.txt", aType + " " + aText + "\n");
		aServer.TemplatesFolder = System.IO.Path.Combine(UnityStubs.Assets.Root, "Templates");
		foreach (EnvironmentConfigContent config in Resources.Load<EnvironmentConfigs>("Config/EnvironmentConfigs").environmentConfigs) config.handshakePort = aServer.Port;
		// An empty scene 1, the game's scene (the player loads it before the boot objects): the modules made now stay through the match.
		foreach (GameObject left in UnityStubs.EngineLoop.Roots()) UnityEngine.Object.Destroy(left);
		UnityEngine.SceneManagement.SceneManager.LoadScene("Scene1");
		// A new device: no local save of an earlier run.
		Application.SetPersistentDataPath(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "match-" + System.IO.Path.GetRandomFileName()));
		Engine.Frames(1);
		// As AppManager does: the managers live under an object kept across scene loads.
		GameObject root = new GameObject("Managers");
		UnityEngine.Object.DontDestroyOnLoad(root);
		foreach (string manager in Managers) UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Managers/" + manager), root.transform);
		GameObject localization = new GameObject("Localization");
		localization.AddComponent<LocalizationConfiguration>();
		localization.AddComponent<LocalizationLoader>();
		// The tutorial module reads its saved steps when the templates come.
		Assert.NotNull(FtueModule.Instance);
		Engine.Frames(2);

		// A configuration asset Unity preloads; it rebuilds its power-up data when the templates come.
		Resources.Load<PowerUpGameConfiguration>("Config/PowerUpGameConfiguration").Initialize();
		ETemplateErrorCode? census = null, files = null;
		TemplateModule.Instance.OnTemplateCensusUpdated += aCode => census = aCode;
		TemplateModule.Instance.OnTemplateFilesUpdated += aCode => files = aCode;
		TemplateModule.Instance.FetchLatestTemplateCensus();
		RunUntil(() => census != null);
		TemplateModule.Instance.FetchLatestTemplates();
		RunUntil(() => files != null);
		Assert.Equal(ETemplateErrorCode.Success, files);

		SignUp("opponent" + DateTime.Now.Ticks + "@example.com");
		SignUp("player" + DateTime.Now.Ticks + "@example.com");
		EProfileErrorCode? profile = null;
		ProfileModule.Instance.OnUserProfileFetched += aCode => profile = aCode;
		ProfileModule.Instance.FetchUserProfile();
		RunUntil(() => profile != null);
		Assert.Equal(EProfileErrorCode.Success, profile);
		// A player past the first-time tutorials: the match starts with its countdown, not a power-up tutorial.
		FtueModule.Instance.m_TutorialNotCompleted = false;
		FtueModule.Instance.m_TutorialEnabled = false;
		EInventoryErrorCode? inventory = null;
		InventoryModule.Instance.OnUserInventoryFetched += aCode => inventory = aCode;
		InventoryModule.Instance.FetchUserInventory();
		RunUntil(() => inventory != null);
		Assert.Equal(EInventoryErrorCode.Success, inventory);

		Assert.NotNull(BelmeZa.MonoSingleton<ChallengeModule>.Instance);
		Engine.Frames(1);
		EChallengeErrorCode? ready = null;
		ChallengeModule.Instance.ChallengeFlowController.OnChallengeReady += aCode => ready = aCode;
		ChallengeModule.Instance.ChallengeFlowController.CreateRandomChallenge();
		RunUntil(() => ready != null);
		Assert.Equal(EChallengeErrorCode.Success, ready);

		// The match screen's loading step (LoadingManager.LoadData): its preloader fills the "GameGrid" pools.
		bool preloaded = false;
		// (A prefab asset runs no coroutine: the preloader runs on a live copy, as a loaded screen would.)
		MatchPreloader preloader = new GameObject("MatchPreloader").AddComponent<MatchPreloader>();
		preloader.m_ScoreAnimationRData = Resources.Load<GameObject>("Screens/MatchScreen").GetComponent<MatchPreloader>().m_ScoreAnimationRData;
		preloader.Preload(() => preloaded = true);
		RunUntil(() => preloaded);

		MatchLauncher.NewMatch();
		MatchLauncher.LaunchMatch();
		RunUntil(() => UnityEngine.Object.FindObjectOfType<MatchController>() != null);
		return UnityEngine.Object.FindObjectOfType<MatchController>();
	}

	// Everything the match made goes, kept-across-loads objects too.
	private static void Done()
	{
		foreach (GameObject left in UnityStubs.EngineLoop.Roots()) UnityEngine.Object.Destroy(left);
		Engine.Frames(2);
	}

	[Fact]
	public void FirstSpinStopsEveryReel()
	{
		using (GameServer.GameServerHost server = new GameServer.GameServerHost())
		{
			try
			{
				MatchController match = StartMatch(server);
				// Ready, set, go: the first spin runs by itself and every reel stops on a number or a special tile.
				ReelModel reels = null;
				RunUntil(() => (reels = match.m_ReelController.TypedModel) != null && Enumerable.Range(0, 5).All(i => !reels.GetReelSpinning(i) && !string.IsNullOrEmpty(reels.GetReelTypeValueAt(i))), 1500);
			}
			finally
			{
				Done();
			}
		}
	}
}
