using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityStubs;
using Xunit;

// The lobby: the game's managers (Boot.prefab's list), an email account signed in through AuthenticationModule,
// the templates loaded, then the main menu opened through the game's own screen change.
public class MainMenuTests : IDisposable
{
	private readonly GameServer.GameServerHost mServer = Engine.StartServer();
	private readonly List<GameObject> mObjects = new List<GameObject>();

	public MainMenuTests()
	{
		Application.SetPersistentDataPath(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "lobby-" + System.IO.Path.GetRandomFileName()));
		Resources.Load<ScriptableObject>("Config/PopupGameConfiguration");

		Engine.BootScene(mObjects);
		// The game modules the lobby calls, up (HandleModuleReady) before the first call as in the game's scene.
		BelmeZa.MonoSingleton<TimeModule>.Instance.ToString();
		Engine.Frames(1);
		BelmeZa.MonoSingleton<LeaderboardModule>.Instance.ToString();
		BelmeZa.MonoSingleton<ChallengeModule>.Instance.ToString();
		BelmeZa.MonoSingleton<ProfileModule>.Instance.ToString();
		BelmeZa.MonoSingleton<InventoryModule>.Instance.ToString();
		Engine.Frames(1);
	}

	public void Dispose()
	{
		foreach (GameObject go in mObjects) UnityEngine.Object.Destroy(go);
		Engine.Frames(2);
		mServer.Dispose();
	}

	private static void RunUntil(Func<bool> aDone)
	{
		for (int i = 0; i < 3000 && !aDone(); i++)
		{
			Engine.Frames(1);
			Thread.Sleep(1);
		}
		Assert.True(aDone());
	}

	// Signs up and in as the login screen does, loads the templates, the inventory and the server time, then opens the lobby.
	internal static MainMenuView OpenMainMenu(string aEmail)
	{
		EAuthenticationErrorCode? created = null;
		AuthenticationModule.Instance.OnEmailUserAccountCreated += (aCode, aResponse) => created = aCode;
		AuthenticationModule.Instance.CreateEmailUserAccount(aEmail, "secret");
		RunUntil(() => created != null);
		EConnectionErrorCode? connected = null;
		AuthenticationModule.Instance.OnConnectionComplete += aCode => connected = aCode;
		AuthenticationModule.Instance.AuthenticateAsEmailUser(new AuthenticateEmailRequest { Email = aEmail, Password = "secret" });
		RunUntil(() => connected != null);
		Assert.Equal(EConnectionErrorCode.Success, connected);

		ETemplateErrorCode? census = null, files = null;
		TemplateModule.Instance.OnTemplateCensusUpdated += aCode => census = aCode;
		TemplateModule.Instance.OnTemplateFilesUpdated += aCode => files = aCode;
		TemplateModule.Instance.FetchLatestTemplateCensus();
		RunUntil(() => census != null);
		TemplateModule.Instance.FetchLatestTemplates();
		RunUntil(() => files != null);
		Assert.Equal(ETemplateErrorCode.Success, files);
		EInventoryErrorCode? inventory = null;
		InventoryModule.Instance.OnUserInventoryFetched += aCode => inventory = aCode;
		InventoryModule.Instance.FetchUserInventory();
		RunUntil(() => inventory != null);
		Assert.Equal(EInventoryErrorCode.Success, inventory);
		ETimeErrorCode? time = null;
		TimeModule.Instance.OnServerTimeFetched += aCode => time = aCode;
		TimeModule.Instance.FetchServerTime();
		RunUntil(() => time != null);

		SlingoScreenManager.Instance.ChangeScreen(EScreens.Game.MainMenuScreen);
		MainMenuView view = null;
		RunUntil(() => (view = UnityEngine.Object.FindObjectOfType<MainMenuView>()) != null && view.m_ContentContainer.activeInHierarchy);
		Engine.Frames(30);
		return view;
	}

	private static string PathOf(Component aComponent)
	{
		return ScreenDump.PathOf(aComponent.gameObject);
	}

	[Fact]
	public void ListsShowTheChallengesTheServerHolds()
	{
		MainMenuView view = OpenMainMenu("lobby@example.com");

		// The stand-in gives each new player one challenge from the house player (id 0): your turn.
		ChallengeReceivedListItem item = (ChallengeReceivedListItem)Assert.Single(view.m_ReceivedChallengesScrollList.Children).m_Model;
		Assert.Equal(0, item.GetChallengeEntry().SenderId);
		Assert.Empty(view.m_SentChallengesScrollList.Children);
		Assert.Empty(view.m_CompletedChallengesScrollList.Children);
		Assert.Equal("1", view.m_MatchReceivedQuantityLabel.text);
		Assert.Equal("", view.m_NoMatchReceivedLabel.text);
		Assert.NotEqual("", item.m_UsernameLabel.text);
	}

	[Fact]
	public void DailyRewardIsClaimedFromItsListItem()
	{
		MainMenuView view = OpenMainMenu("daily@example.com");
		Assert.True(ProfileModule.Instance.IsDailyRewardReady());
		DailyRewardListItem item = (DailyRewardListItem)view.m_DailyRewardScrollList.FirstRenderer.m_Model;
		Assert.True(view.m_HitZoneTabD.gameObject.activeSelf);
		int ringos = InventoryModule.Instance.UserCoins.Quantity;

		List<InventoryItem> rewards = null;
		ProfileModule.Instance.OnDailyRewardClaimed += (aCode, aItems) => rewards = aItems;
		PlayerInput.Run("click", PathOf(item) + "/ClaimButton");
		RunUntil(() => rewards != null);
		Engine.Frames(90);

		Assert.Single(rewards);
		Assert.False(ProfileModule.Instance.IsDailyRewardReady());
		Assert.False(view.m_HitZoneTabD.gameObject.activeSelf);
		Assert.False(item.gameObject.activeSelf);
		if (rewards[0].ItemTemplateId == EItemTemplateId.RINGO) Assert.Equal(ringos + rewards[0].Quantity, InventoryModule.Instance.UserCoins.Quantity);
	}

	// The app back from the background (the engine's OnApplicationPause) on the main menu fetches the server time again.
	[Fact]
	public void ResumeResyncsTheServerTime()
	{
		OpenMainMenu("resume@example.com");
		ETimeErrorCode? time = null;
		TimeModule.Instance.OnServerTimeFetched += aCode => time = aCode;
		EngineLoop.Pause(true);
		Engine.Frames(30);
		Assert.Null(time);

		EngineLoop.Pause(false);
		RunUntil(() => time != null);
		Assert.Equal(ETimeErrorCode.Success, time);
	}
}
