using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityStubs;
using Xunit;

// The weekly leaderboard built by the game-server stand-in from the scores the game sends (each player completes
// the house challenge through ChallengeModule), shown by the leaderboard slide-in and its world table; last week's
// reward claimed from its popup.
public class LeaderboardTests : IDisposable
{
	private readonly GameServer.GameServerHost mServer;
	private readonly List<GameObject> mObjects = new List<GameObject>();

	public LeaderboardTests()
	{
		mServer = Engine.StartServer();
		// A fresh data folder per test, so one test's saves do not reach another.
		Application.SetPersistentDataPath(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "leaderboard-" + System.IO.Path.GetRandomFileName()));
		foreach (string asset in new[] { "Config/PopupGameConfiguration", "Config/ProfileGameConfiguration" }) Resources.Load<ScriptableConfiguration>(asset).Initialize();

		Engine.BootScene(mObjects);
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
		Engine.RunUntil(() => pictures);
	}

	public void Dispose()
	{
		foreach (GameObject go in mObjects) UnityEngine.Object.Destroy(go);
		Engine.Frames(2);
		mServer.Dispose();
	}

	// Signs up and in, loads the templates, the inventory and the server time.
	private static void SignIn(string aEmail, bool aCreate = true)
	{
		EAuthenticationErrorCode? created = null;
		// Subscribed before the call so an answer raised during it is not missed.
		AuthenticationModule.Instance.OnEmailUserAccountCreated += (aCode, aResponse) => created = aCode;
		if (aCreate) AuthenticationModule.Instance.CreateEmailUserAccount(aEmail, "secret");
		// Without aCreate no answer is awaited, so the wait ends at once.
		Engine.RunUntil(() => created != null || !aCreate);
		EConnectionErrorCode? connected = null;
		AuthenticationModule.Instance.OnConnectionComplete += aCode => connected = aCode;
		AuthenticationModule.Instance.AuthenticateAsEmailUser(new AuthenticateEmailRequest { Email = aEmail, Password = "secret" });
		Engine.RunUntil(() => connected != null);
		Assert.Equal(EConnectionErrorCode.Success, connected);
		MainMenuTests.FetchAccountData();
	}

	// Signs in with Facebook as the test user given (FACEBOOK_TEST_USER, set until the test clears it), with the token
	// the Facebook stand-in gives, and loads the templates, the inventory and the server time.
	internal static void SignInWithFacebook(string aTestUser)
	{
		Environment.SetEnvironmentVariable("FACEBOOK_TEST_USER", aTestUser);
		EFacebookErrorCode? facebook = null;
		FacebookModule.Instance.OnFacebookLoginComplete += aCode => facebook = aCode;
		FacebookModule.Instance.LoginToFacebook();
		Engine.RunUntil(() => facebook != null);
		EConnectionErrorCode? connected = null;
		AuthenticationModule.Instance.OnConnectionComplete += aCode => connected = aCode;
		AuthenticationModule.Instance.AuthenticateAsFacebookUser(new AuthenticateFacebookRequest { token = Facebook.Unity.AccessToken.CurrentAccessToken.TokenString });
		Engine.RunUntil(() => connected != null);
		Assert.Equal(EConnectionErrorCode.Success, connected);
		MainMenuTests.FetchAccountData();
	}

	// A new player plays the challenge the house sent them and sends the score.
	private static void PlayHouseChallenge(string aEmail, int aScore)
	{
		SignIn(aEmail);
		EChallengeErrorCode? fetched = null, completed = null;
		ChallengeModule.Instance.OnUserChallengesFetched += aCode => fetched = aCode;
		ChallengeModule.Instance.FetchUserChallenges();
		Engine.RunUntil(() => fetched != null);
		// A new player has exactly one house challenge, sent by 0; Single fails on none or more.
		ChallengeEntry house = ChallengeModule.Instance.ChallengeEntryList.Single(x => x.SenderId == 0);
		ChallengeModule.Instance.OnChallengeComplete += (aCode, aItems) => completed = aCode;
		ChallengeModule.Instance.CompleteChallenge(house.ChallengeId, aScore);
		Engine.RunUntil(() => completed != null);
		Assert.Equal(EChallengeErrorCode.Success, completed);
	}

	private static string PathOf(Component aComponent)
	{
		return ScreenDump.PathOf(aComponent.gameObject);
	}

	[Fact]
	public void WorldTableListsPlayersRankedByTheirScores()
	{
		PlayHouseChallenge("ann@example.com", 12000);
		PlayHouseChallenge("bob@example.com", 30000);
		PlayHouseChallenge("cat@example.com", 20000);

		SlideInManager.Instance.ShowSlideIn(EScreens.SlideInContent.LeaderboardScreen);
		LeaderboardView menu = null;
		Engine.RunUntil(() => (menu = UnityEngine.Object.FindObjectOfType<LeaderboardView>()) != null && menu.m_ContentContainer.gameObject.activeInHierarchy);
		Assert.Equal(LocalizationUtil.Format(20000), menu.m_HighScoreLabel.text);
		// cat, signed in last, is second behind bob's 30000, so the high score shown is 20000 and
		// the world rank 2.
		Assert.Equal(LocalizationUtil.FormatRank(2), menu.m_WorldRanking.text);
		// An email player has no friends' table: the Friends button is disabled and its click opens nothing.
		PlayerInput.Run("click", PathOf(menu.m_FriendRankingButton));
		Engine.Frames(30);
		Assert.Null(UnityEngine.Object.FindObjectOfType<LeaderboardTableView>());

		PlayerInput.Run("click", PathOf(menu.m_WorldRankingButton));
		LeaderboardTableView table = null;
		Engine.RunUntil(() => (table = UnityEngine.Object.FindObjectOfType<LeaderboardTableView>()) != null && table.m_ContentContainer.gameObject.activeInHierarchy);
		LeaderboardEntryScreen[] rows = { table.m_First, table.m_Second, table.m_Third };
		Assert.Equal(new[] { "bob", "cat", "ann" }, rows.Select(r => r.m_NameLabel.text.ToLowerInvariant()));
		Assert.Equal(new[] { 30000, 20000, 12000 }.Select(s => LocalizationUtil.Format(s)), rows.Select(r => r.m_ScoreLabel.text));
		Assert.Equal(new[] { 1, 2, 3 }.Select(LocalizationUtil.FormatRank), rows.Select(r => r.m_RankLabel.text));
		// The glow marks the signed-in player's row: cat, in second place.
		Assert.True(table.m_Second.m_GlowYourPositionTop3.gameObject.activeSelf);
	}

	[Fact]
	public void FacebookPlayerWithAScoreHasTheFriendsBoard()
	{
		// A Facebook player with two friends signs in with the token the Facebook stand-in gives, and plays the house challenge.
		SignInWithFacebook("{\"id\": \"10001\", \"first_name\": \"Ada\", \"last_name\": \"Lovelace\", \"token\": \"tok-ada\", \"permissions\": [\"user_friends\"], \"friends\": [{\"id\": \"10002\", \"first_name\": \"Gus\", \"last_name\": \"F\"}, {\"id\": \"10003\", \"first_name\": \"Hal\", \"last_name\": \"P\"}]}");
		EFriendErrorCode? friends = null;
		FriendModule.Instance.OnUserFacebookFriendsFetched += aCode => friends = aCode;
		FriendModule.Instance.FetchUserFacebookFriends();
		Engine.RunUntil(() => friends != null);
		EChallengeErrorCode? fetched = null, completed = null;
		ChallengeModule.Instance.OnUserChallengesFetched += aCode => fetched = aCode;
		ChallengeModule.Instance.FetchUserChallenges();
		Engine.RunUntil(() => fetched != null);
		ChallengeModule.Instance.OnChallengeComplete += (aCode, aItems) => completed = aCode;
		ChallengeModule.Instance.CompleteChallenge(ChallengeModule.Instance.ChallengeEntryList.Single(x => x.SenderId == 0).ChallengeId, 20000);
		Engine.RunUntil(() => completed != null);

		// The Friends board holds the player's entry; the time left and the place names fill the strings' tags.
		mServer.Country = "CA";
		mServer.Region = "AB";
		SlideInManager.Instance.ShowSlideIn(EScreens.SlideInContent.LeaderboardScreen);
		LeaderboardView menu = null;
		Engine.RunUntil(() => (menu = UnityEngine.Object.FindObjectOfType<LeaderboardView>()) != null && menu.m_ContentContainer.gameObject.activeInHierarchy);
		Engine.Frames(30);
		Assert.True(menu.m_FriendRankingButton.GetComponent<SlingoUIButton>().isEnabled);
		Assert.Equal(LocalizationUtil.FormatRank(1), menu.m_FriendRanking.text);
		// For example "3d 04h 05m left".
		Assert.Matches(@"^\d+d \d\dh \d\dm left$", menu.m_TimeLeftLabel.text);
		Assert.Equal("Canada", menu.m_CountryRankingButton.Label.text);
		Assert.Equal("Alberta", menu.m_RegionRankingButton.Label.text);

		// The Friends board: the player first among the friends.
		PlayerInput.Run("click", PathOf(menu.m_FriendRankingButton));
		LeaderboardTableView table = null;
		Engine.RunUntil(() => (table = UnityEngine.Object.FindObjectOfType<LeaderboardTableView>()) != null && table.m_ContentContainer.gameObject.activeInHierarchy);
		// Cleared once the Facebook flows are done, so later tests in this process sign in without
		// it.
		Environment.SetEnvironmentVariable("FACEBOOK_TEST_USER", null);
		// The player and the two friends fill the three rows, the player first.
		Assert.Equal(new[] { 1, 2, 3 }.Select(LocalizationUtil.FormatRank), new[] { table.m_First, table.m_Second, table.m_Third }.Select(r => r.m_RankLabel.text));
		Assert.Equal(LocalizationUtil.Format(20000), table.m_First.m_ScoreLabel.text);
		Assert.True(table.m_First.m_GlowYourPositionTop3.gameObject.activeSelf);
	}

	[Fact]
	public void LastWeekRewardIsClaimedFromItsPopup()
	{
		PlayHouseChallenge("ann@example.com", 30000);
		PlayHouseChallenge("bob@example.com", 20000);
		// The week closes on the server; bob signs in again without a new account.
		mServer.EndWeek();
		SignIn("bob@example.com", false);

		// The lobby shows a player past the tutorials last week's figures, then last week's reward (second place, the Gold tier).
		FtueModule.Instance.m_TutorialNotCompleted = false;
		FtueModule.Instance.m_TutorialEnabled = false;
		SlingoScreenManager.Instance.ChangeScreen(EScreens.Game.MainMenuScreen);
		WeeklyStatsPopupView stats = null;
		Engine.RunUntil(() => (stats = UnityEngine.Object.FindObjectOfType<WeeklyStatsPopupView>()) != null);
		Engine.Frames(60);
		// Second place's reward: 3000 ringos.
		Assert.Equal(3000, ProfileModule.Instance.UserProfile.LeaderboardRingoReward);
		Assert.EndsWith("/" + LocalizationUtil.Format(1), stats.m_GamesWonField.text);
		Assert.Equal(LocalizationUtil.Format(20000), stats.m_HighestScoreField.text);
		Assert.Equal(LocalizationUtil.Format(2L), stats.m_RankingField.text);
		// The reward popup waits until the stats popup is continued.
		Assert.Null(UnityEngine.Object.FindObjectOfType<LeaderboardRewardPopupView>());
		PlayerInput.Run("click", PathOf(stats.m_ContinueButton));
		LeaderboardRewardPopupView popup = null;
		Engine.RunUntil(() => (popup = UnityEngine.Object.FindObjectOfType<LeaderboardRewardPopupView>()) != null);
		Engine.Frames(60);
		Assert.Equal("2", popup.m_UserRanking.text);
		Assert.Equal(LocalizationUtil.Format(20000), popup.m_UserScore.text);
		// Last week's winner.
		Assert.Equal("ann", popup.m_WinnerName.text.ToLowerInvariant());
		Assert.Equal(LocalizationUtil.Format(30000), popup.m_WinnerScore.text);

		// Read before the claim so the gain checked is exactly 3000.
		int ringos = InventoryModule.Instance.UserCoins.Quantity;
		PlayerInput.Run("click", PathOf(popup.m_ClaimYourPrizeButton));
		Engine.RunUntil(() => LeaderboardModule.Instance.LeaderboardRewards != null);
		// The rewards arriving come before the popup's labels change; the frames let it update.
		Engine.Frames(60);
		Assert.Equal(ringos + 3000, InventoryModule.Instance.UserCoins.Quantity);
		Assert.Equal(LocalizationUtil.Format(3000), popup.m_UserPrice.text);
		Assert.True(popup.m_ContinueButtonContainer.gameObject.activeSelf);
	}
}
