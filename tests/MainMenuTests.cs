using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityStubs;
using Xunit;

// The lobby: the game's managers (Boot.prefab's list), an email account signed in through AuthenticationModule,
// the templates loaded, then the main menu opened through the game's own screen change.
public class MainMenuTests : IDisposable
{
	/// <summary>
	/// A field initializer, so the server is up before the constructor boots the lobby against it.
	/// </summary>
	private readonly GameServer.GameServerHost mServer = Engine.StartServer();
	private readonly List<GameObject> mObjects = new List<GameObject>();

	public MainMenuTests()
	{
		BootLobby(mObjects);
	}

	// The managers and the modules the lobby calls, on a new data folder (the objects made are added to aObjects).
	internal static void BootLobby(List<GameObject> aObjects)
	{
		// A new folder for each test, so nothing saved by another test is read.
		Application.SetPersistentDataPath(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "lobby-" + System.IO.Path.GetRandomFileName()));
		foreach (string asset in new[] { "Config/PopupGameConfiguration", "Config/ProfileGameConfiguration" }) Resources.Load<ScriptableConfiguration>(asset).Initialize();

		Engine.BootScene(aObjects);
		// The game modules the lobby calls, up (HandleModuleReady) before the first call as in the game's scene.
		BelmeZa.MonoSingleton<TimeModule>.Instance.ToString();
		Engine.Frames(1);
		BelmeZa.MonoSingleton<LeaderboardModule>.Instance.ToString();
		BelmeZa.MonoSingleton<ChallengeModule>.Instance.ToString();
		BelmeZa.MonoSingleton<ProfileModule>.Instance.ToString();
		BelmeZa.MonoSingleton<InventoryModule>.Instance.ToString();
		Engine.Frames(1);
		// The pictures of players without Facebook, as the account data fetch preloads them.
		bool pictures = false;
		ScriptableConfiguration<ProfileGameConfiguration>.Instance.PreloadProfilePictures(() => pictures = true);
		// The callback only runs once the pictures are in, and the lobby opens only after that.
		RunUntil(() => pictures);
	}

	public void Dispose()
	{
		foreach (GameObject go in mObjects) UnityEngine.Object.Destroy(go);
		Engine.Frames(2);
		mServer.Dispose();
	}

	private static void RunUntil(Func<bool> aDone)
	{
		// Every wait in these tests shares this 3000 limit.
		Engine.RunUntil(aDone, 3000);
	}

	// Signs up and in as the login screen does, loads the templates, the inventory and the server time, then opens the lobby
	// (for a player past the tutorials, which hold the lobby's buttons, if asked).
	internal static MainMenuView OpenMainMenu(string aEmail, bool aPastTutorials = false)
	{
		SignIn(aEmail);
		// With both flags off, no tutorial is enabled or pending, so none covers the lobby's
		// buttons.
		if (aPastTutorials) FtueModule.Instance.m_TutorialNotCompleted = FtueModule.Instance.m_TutorialEnabled = false;
		SlingoScreenManager.Instance.ChangeScreen(EScreens.Game.MainMenuScreen);
		MainMenuView view = null;
		// The view can exist before its content shows, so the wait is for the content container to
		// be active.
		RunUntil(() => (view = UnityEngine.Object.FindObjectOfType<MainMenuView>()) != null && view.m_ContentContainer.activeInHierarchy);
		// Thirty frames let the lists fill and the screen settle before the test reads them.
		Engine.Frames(30);
		return view;
	}

	internal static void SignIn(string aEmail)
	{
		EAuthenticationErrorCode? created = null;
		AuthenticationModule.Instance.OnEmailUserAccountCreated += (aCode, aResponse) => created = aCode;
		// The creation's result is not checked. An address that already has an account, when
		// signed in again, still goes on to authenticate.
		AuthenticationModule.Instance.CreateEmailUserAccount(aEmail, "secret");
		RunUntil(() => created != null);
		EConnectionErrorCode? connected = null;
		AuthenticationModule.Instance.OnConnectionComplete += aCode => connected = aCode;
		AuthenticationModule.Instance.AuthenticateAsEmailUser(new AuthenticateEmailRequest { Email = aEmail, Password = "secret" });
		RunUntil(() => connected != null);
		Assert.Equal(EConnectionErrorCode.Success, connected);
		FetchAccountData();
	}

	internal static void FetchAccountData()
	{
		Engine.FetchTemplates();
		EInventoryErrorCode? inventory = null;
		InventoryModule.Instance.OnUserInventoryFetched += aCode => inventory = aCode;
		InventoryModule.Instance.FetchUserInventory();
		RunUntil(() => inventory != null);
		Assert.Equal(EInventoryErrorCode.Success, inventory);
		ETimeErrorCode? time = null;
		TimeModule.Instance.OnServerTimeFetched += aCode => time = aCode;
		TimeModule.Instance.FetchServerTime();
		RunUntil(() => time != null);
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
		// The label for an empty list is blank while a challenge is listed.
		Assert.Equal("", view.m_NoMatchReceivedLabel.text);
		Assert.NotEqual("", item.m_UsernameLabel.text);
	}

	[Fact]
	public void ReceivedChallengeTutorialLaunchesItsChallenge()
	{
		MainMenuView view = OpenMainMenu("tutorial@example.com");
		ChallengeReceivedListItem item = (ChallengeReceivedListItem)Assert.Single(view.m_ReceivedChallengesScrollList.Children).m_Model;
		TutorialPopupView popup = null;
		RunUntil(() => (popup = UnityEngine.Object.FindObjectOfType<TutorialPopupView>()) != null);
		Assert.Equal(ETutorial.MatchReceived, FtueModule.Instance.GetCurrentActiveTutorial());
		Engine.Frames(30);
		// The hole is where the received list's camera shows the Launch button (its top, as the controller aims), within a
		// pixel (the popup's world position, far from the origin, keeps fewer digits).
		Vector3 launch = view.m_ReceivedChallengesScrollList.m_Cam.WorldToScreenPoint(item.m_LaunchChallengeButton.transform.position + new Vector3(0f, 0.06f, 0f));
		Vector3 hole = popup.GetComponent<TutorialPopupController>().m_ScreenCameras[0].WorldToScreenPoint(popup.m_BlockerHole.transform.position);
		Assert.Equal(launch.x, hole.x, 1.0);
		Assert.Equal(launch.y, hole.y, 1.0);

		int challengeId = item.GetChallengeEntry().ChallengeId;
		// The click goes to the popup's ActionCollider over the hole, not to the Launch button
		// under it.
		PlayerInput.Run("click", PathOf(popup.m_ActionContainer) + "/ActionCollider");
		RunUntil(() => UnityEngine.Object.FindObjectOfType<MatchSettingsController>() != null);
		// The challenge launched is the one whose button sat under the hole.
		Assert.Equal(challengeId, ChallengeModule.Instance.ChallengeFlowController.ActiveChallenge.ChallengeId);
	}

	// Signs in as aSender and sends a friend challenge to the player aReceiver.
	private static void SendFriendChallenge(string aSender, long aReceiver)
	{
		SignIn(aSender);
		FriendChallenge challenge = new FriendChallenge(AuthenticationModule.Instance.UserDatabaseId, 7);
		challenge.AddOpponent(new HumanOpponent("Bea", null, aReceiver));
		challenge.UpdateUserScore(12000);
		EChallengeErrorCode? sent = null;
		ChallengeModule.Instance.OnChallengeSent += aCode => sent = aCode;
		ChallengeModule.Instance.SendChallenge(challenge);
		RunUntil(() => sent != null);
		Assert.Equal(EChallengeErrorCode.Success, sent);
	}

	// A drag on a list longer than its view (five challenges where four fit) scrolls it: the last one comes into its
	// camera's view; started on a Launch button, the drag launches nothing.
	[Fact]
	public void DragScrollsTheReceivedListWithoutLaunching()
	{
		SignIn("dan@example.com");
		long dan = AuthenticationModule.Instance.UserDatabaseId;
		// Four friend challenges plus the house one make the five counted below.
		for (int i = 0; i < 4; i++) SendFriendChallenge("sender" + i + "@example.com", dan);
		// This address already has an account from the first sign-in; signing in again still goes
		// through.
		MainMenuView view = OpenMainMenu("dan@example.com", true);
		Assert.Equal(5, view.m_ReceivedChallengesScrollList.Children.Count);
		ChallengeReceivedListItem first = (ChallengeReceivedListItem)view.m_ReceivedChallengesScrollList.Children[0].m_Model;
		Camera cam = view.m_ReceivedChallengesScrollList.m_Cam;
		Transform last = view.m_ReceivedChallengesScrollList.Children[4].m_Model.transform;
		// A viewport y below 0 means the last item starts outside the camera's view.
		Assert.True(cam.WorldToViewportPoint(last.position).y < 0f);

		PlayerInput.Run("drag", PathOf(first.m_LaunchChallengeButton) + " 0 300");
		Engine.Frames(60);
		// A viewport y between 0 and 1 means the last item is now within the view.
		Assert.InRange(cam.WorldToViewportPoint(last.position).y, 0f, 1f);
		Assert.Null(UnityEngine.Object.FindObjectOfType<MatchSettingsController>());
	}

	[Fact]
	public void ReceivedChallengeIsDeletedAndSentOneForfeited()
	{
		// Bea, who has not played yet, receives Cal's friend challenge.
		SignIn("bea@example.com");
		long bea = AuthenticationModule.Instance.UserDatabaseId;
		SendFriendChallenge("cal@example.com", bea);

		MainMenuView view = OpenMainMenu("cal@example.com", true);
		// The house challenge, not played, is deleted (given up) from Your turn.
		ChallengeReceivedListItem received = (ChallengeReceivedListItem)Assert.Single(view.m_ReceivedChallengesScrollList.Children).m_Model;
		PlayerInput.Run("click", PathOf(received.m_DeleteChallengeButton));
		// The wait also covers the waiter hiding, so the deletion's request has finished before
		// the entries are checked.
		RunUntil(() => view.m_ReceivedChallengesScrollList.Children.Count == 0 && !WaiterManager.Instance.IsWaiterDisplayed);
		Engine.Frames(30);
		Assert.DoesNotContain(ChallengeModule.Instance.ChallengeEntryList, x => x.SenderId == 0);

		// The challenge sent to Bea is forfeited once confirmed: it is over, with nothing to claim.
		ChallengeSentListItem waiting = (ChallengeSentListItem)Assert.Single(view.m_SentChallengesScrollList.Children).m_Model;
		PlayerInput.Run("click", PathOf(waiting.m_ForfeitChallengeButton));
		ConfirmationPopupView confirmation = null;
		RunUntil(() => (confirmation = UnityEngine.Object.FindObjectOfType<ConfirmationPopupView>()) != null);
		// Thirty frames let the popup fill its label before the label is read.
		Engine.Frames(30);
		Assert.Equal("Forfeit the challenge?", confirmation.m_MessageLabel.text);
		EChallengeErrorCode? forfeited = null;
		ChallengeModule.Instance.OnChallengeForfeited += aCode => forfeited = aCode;
		PlayerInput.Run("click", PathOf(confirmation.m_OkayButton));
		RunUntil(() => forfeited != null);
		Assert.Equal(EChallengeErrorCode.Success, forfeited);
		EChallengeErrorCode? fetched = null;
		ChallengeModule.Instance.OnUserChallengesFetched += aCode => fetched = aCode;
		// Fetched again so the entry below holds the server's state after the forfeit.
		ChallengeModule.Instance.FetchUserChallenges();
		RunUntil(() => fetched != null);
		ChallengeEntry entry = ChallengeModule.Instance.ChallengeEntryList.Single(x => x.ReceiverId == bea);
		// With the reward marked as claimed and a completion date set, the challenge is over with
		// nothing left to claim.
		Assert.True(entry.SenderClaimedReward);
		Assert.NotEqual(DateTime.MinValue, entry.CompletionDate);
	}

	[Fact]
	public void DailyRewardIsClaimedFromItsListItem()
	{
		MainMenuView view = OpenMainMenu("daily@example.com", true);
		Assert.True(ProfileModule.Instance.IsDailyRewardReady());
		// A new player's lobby has a daily reward ready, shown as the list's first item.
		DailyRewardListItem item = (DailyRewardListItem)view.m_DailyRewardScrollList.FirstRenderer.m_Model;
		Assert.True(view.m_HitZoneTabD.gameObject.activeSelf);
		int ringos = InventoryModule.Instance.UserCoins.Quantity;

		List<InventoryItem> rewards = null;
		ProfileModule.Instance.OnDailyRewardClaimed += (aCode, aItems) => rewards = aItems;
		PlayerInput.Run("click", PathOf(item) + "/ClaimButton");
		RunUntil(() => rewards != null);
		// Ninety frames let the claim play out before the item and the tab are checked.
		Engine.Frames(90);

		Assert.Single(rewards);
		Assert.False(ProfileModule.Instance.IsDailyRewardReady());
		Assert.False(view.m_HitZoneTabD.gameObject.activeSelf);
		Assert.False(item.gameObject.activeSelf);
		// Only a ringo reward changes the coin count, so the count is compared only then.
		if (rewards[0].ItemTemplateId == EItemTemplateId.RINGO) Assert.Equal(ringos + rewards[0].Quantity, InventoryModule.Instance.UserCoins.Quantity);
	}

	// The server refuses a claim made elsewhere first (the reward claimed on another device): the list item is no longer
	// claiming and waits for no more answers.
	[Fact]
	public void DailyRewardRefusedByTheServerLeavesTheItemIdle()
	{
		MainMenuView view = OpenMainMenu("daily-elsewhere@example.com", true);
		DailyRewardListItem item = (DailyRewardListItem)view.m_DailyRewardScrollList.FirstRenderer.m_Model;
		ProfileDailyRewardResponse elsewhere = null;
		// The reward is first claimed straight from the server, standing in for a claim made on
		// another device.
		ServerComManager.Instance.Request<ProfileDailyRewardResponse>(new ProfileDailyRewardRequest(), aResponse => elsewhere = aResponse);
		RunUntil(() => elsewhere != null);

		EProfileErrorCode? claimed = null;
		ProfileModule.Instance.OnDailyRewardClaimed += (aCode, aItems) => claimed = aCode;
		PlayerInput.Run("click", PathOf(item) + "/ClaimButton");
		RunUntil(() => claimed != null);
		Engine.Frames(30);

		Assert.Equal(EProfileErrorCode.DailyRewardAlreadyClaim, claimed);
		Assert.False(item.IsAnimating);
	}

	// The received challenges' tab, open as a new player's lobby shows, stays the open one when the app comes back from
	// the background: opening the daily reward's tab then closes it.
	[Fact]
	public void TabOpenBeforeAResumeClosesWhenAnotherOpens()
	{
		MainMenuView view = OpenMainMenu("tabs@example.com", true);
		Assert.True(view.m_ReceivedChallengesScrollList.m_Cam.enabled);
		EChallengeErrorCode? fetched = null;
		ChallengeModule.Instance.OnUserChallengesFetched += aCode => fetched = aCode;
		// The handler is hooked before the pause, so the fetch made on resume is caught.
		EngineLoop.Pause(true);
		Engine.Frames(30);
		EngineLoop.Pause(false);
		RunUntil(() => fetched != null);
		Engine.Frames(30);

		PlayerInput.Run("click", PathOf(view.m_HitZoneTabD));
		Engine.Frames(60);
		Assert.True(view.m_DailyRewardScrollList.m_Cam.enabled);
		// Opening the daily reward's tab leaves the received challenges' camera off.
		Assert.False(view.m_ReceivedChallengesScrollList.m_Cam.enabled);
	}

	[Fact]
	public void SwipesToTheSecondPageAndOpensAChallengesDeleteButton()
	{
		MainMenuView view = OpenMainMenu("swipe@example.com", true);
		ChallengeReceivedListItem item = (ChallengeReceivedListItem)Assert.Single(view.m_ReceivedChallengesScrollList.Children).m_Model;
		Vector3 itemAt = item.m_SwipeContainer.transform.localPosition;

		// A swipe on a received challenge slides it left, over its delete button.
		PlayerInput.Run("drag", PathOf(item.m_SwipeContainer) + " -200 0");
		Engine.Frames(30);
		// The container ends 300 to the left of where it was, within 1, although the drag was 200.
		Assert.Equal(itemAt.x - 300f, item.m_SwipeContainer.transform.localPosition.x, 1);

		// A swipe on the background turns the page: the leaderboard's page shows, the challenges' page goes.
		PlayerInput.Run("drag", "MainMenuScreen/SwipeZone -800 0");
		Engine.Frames(30);
		Assert.True(view.m_ListPage[1].gameObject.activeInHierarchy);
		Assert.False(view.m_ListPage[0].gameObject.activeInHierarchy);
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
		// No time fetch happens while the app stays paused; only the resume asks for one.
		Assert.Null(time);

		EngineLoop.Pause(false);
		RunUntil(() => time != null);
		Assert.Equal(ETimeErrorCode.Success, time);
	}

	// A won challenge's ringos reach the inventory with its results; the completion's currency_add then logs the balance
	// before them below the balance after.
	[Fact]
	public void ChallengeRingosLogTheirBalanceBeforeAndAfter()
	{
		SignIn("ringos@example.com");
		List<string> added = new List<string>();
		// Only currency_add lines are kept.
		Application.LogCallback onLog = (aText, aTrace, aType) => { if (aText.StartsWith("[PellaNo] currency_add ")) added.Add(aText); };
		Application.logMessageReceived += onLog;
		EChallengeErrorCode? fetched = null, results = null, completed = null;
		ChallengeModule.Instance.OnUserChallengesFetched += aCode => fetched = aCode;
		ChallengeModule.Instance.FetchUserChallenges();
		RunUntil(() => fetched != null);
		// The house challenge, from sender 0, that every new player gets.
		int challengeId = ChallengeModule.Instance.ChallengeEntryList.Single(x => x.SenderId == 0).ChallengeId;
		ChallengeModule.Instance.OnChallengeResultsFetched += (aCode, aXP, aRingos) => results = aCode;
		// Results and completion are given the same score, 45000.
		ChallengeModule.Instance.GetChallengeResults(challengeId, false, 45000);
		RunUntil(() => results != null);
		ChallengeModule.Instance.OnChallengeComplete += (aCode, aItems) => completed = aCode;
		ChallengeModule.Instance.CompleteChallenge(challengeId, 45000);
		RunUntil(() => completed != null);
		Application.logMessageReceived -= onLog;

		// Exactly one currency_add line carries the reason for incoming challenge completion
		// rewards.
		string logged = Assert.Single(added, x => x.Contains(EGHBIString.CurrencyAddIncomingChallengeCompleteRewards));
		int before = int.Parse(Regex.Match(logged, "before_balance=(\\d+)").Groups[1].Value), after = int.Parse(Regex.Match(logged, "after_balance=(\\d+)").Groups[1].Value);
		Assert.True(before < after);
		// Once the completion is done, the balance after matches the inventory's coins.
		Assert.Equal(InventoryModule.Instance.UserCoins.Quantity, after);
	}
}
