/*
 * Drives the game's own ServerComManager against a local game-server host started for each test,
 * so every request takes the real channel and coroutine path. The constructor builds just enough
 * of the boot scene for the channel to run, and Dispose tears that scene down before stopping the
 * server. RunUntilAnswered turns the callback-style API into a blocking call by running frames
 * until the callback has stored a response; Request and LogIn build on it. Tests switch users by
 * calling LogIn again, and the next requests then carry that user's token.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The game's requests sent through its ServerComManager (and its WWWRestChannel) to the game-server stand-in.
public class GameServerTests : IDisposable
{
	/// <summary>
	/// Started by the field initializer, so the server is up before the constructor builds the
	/// scene; Dispose stops it only after the scene objects are gone.
	/// </summary>
	private readonly GameServer.GameServerHost mServer = Engine.StartServer();
	private readonly List<GameObject> mObjects = new List<GameObject>();

	public GameServerTests()
	{
		// The boot scene's objects the channel needs: ThanosManager (AppManager reads its config), AppManager (runs the requests' coroutines).
		mObjects.Add(new GameObject("Thanos"));
		mObjects[0].AddComponent<Thanos.Core.ThanosManager>();
		GameObject app = new GameObject("AppManager");
		// Deactivated before AddComponent because Unity runs Awake on an inactive object only when
		// it is activated, so AppManager starts only after its manager list and startup object are
		// assigned below.
		app.SetActive(false);
		AppManager appManager = app.AddComponent<AppManager>();
		appManager.m_ManagerList = new List<BelmeZa.RData>();
		appManager.m_StartupGameObject = new GameObject("Startup");
		app.SetActive(true);
		mObjects.Add(app);
		mObjects.Add(appManager.m_StartupGameObject);
		// The channel itself comes from the game's manager prefab, instantiated into this scene.
		mObjects.Add((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Managers/ServerComManager")));
		// Two frames let the new objects run Awake and Start before any request is sent.
		Engine.Frames(2);
	}

	public void Dispose()
	{
		foreach (GameObject go in mObjects) UnityEngine.Object.Destroy(go);
		// NetworkMessager and TimeModule are singletons brought up on first use and not tracked in
		// mObjects, so they are destroyed here only if a test created them.
		if (BelmeZa.MonoSingleton<NetworkMessager>.IsInstantiated) UnityEngine.Object.Destroy(NetworkMessager.Instance.gameObject);
		if (BelmeZa.MonoSingleton<TimeModule>.IsInstantiated) UnityEngine.Object.Destroy(TimeModule.Instance.gameObject);
		// Destroy takes effect at the end of a frame, so one frame passes before the server is
		// stopped.
		Engine.Frames(1);
		mServer.Dispose();
	}

	/// <summary>
	/// Blocks the test on an asynchronous send: aSend gets a callback that stores the response, and
	/// frames run until it is non-null, so a null response cannot be told apart from no answer yet.
	/// </summary>
	private static T RunUntilAnswered<T>(Action<Action<T>> aSend) where T : AbstractResponse
	{
		T response = null;
		aSend(aResponse => response = aResponse);
		Engine.RunUntil(() => response != null);
		return response;
	}

	private static T Request<T>(AbstractRequest aRequest) where T : AbstractResponse
	{
		return RunUntilAnswered<T>(aCallback => ServerComManager.Instance.Request<T>(aRequest, aCallback));
	}

	// Signs up (once) and authenticates: the channel then sends this user's token.
	private static AuthenticateEmailResponse LogIn(string aEmail)
	{
		// The creation result is ignored, so calling LogIn again for an existing account, as the
		// challenge test does to switch users, goes straight on to authenticate.
		Request<CreateEmailUserAccountResponse>(new CreateEmailUserAccountRequest { Email = aEmail, Password = "secret" });
		AuthenticateEmailRequest authenticate = new AuthenticateEmailRequest { Email = aEmail, Password = "secret" };
		AuthenticateEmailResponse response = RunUntilAnswered<AuthenticateEmailResponse>(aCallback => ServerComManager.Instance.Authenticate<AuthenticateEmailResponse>(authenticate, aCallback));
		Assert.True(response.IsSuccess);
		return response;
	}

	[Fact]
	public void RequestRefusedByTheServerReachesItsCallerFlaggedAsFailed()
	{
		LogIn("leaver@example.com");
		Assert.True(Request<SignUserOutResponse>(new SignUserOutRequest()).IsSuccess);

		// The channel still sends the closed session's token: the server answers 401.
		GetUserProfileResponse profile = Request<GetUserProfileResponse>(new GetUserProfileRequest());

		Assert.False(profile.IsSuccess);
		Assert.Equal(ERequestFailureCause.Unauthorized, profile.FailureCause);
		// The 401 reaches only the request's caller; the messager still counts as connected.
		Assert.True(NetworkMessager.Instance.IsConnected);
	}

	[Fact]
	public void ServerTimeAndGameStatusFetchedThroughTheGameModules()
	{
		LogIn("clock@example.com");
		// First access creates the TimeModule singleton; the frame after lets it start before
		// FetchServerTime.
		TimeModule timeModule = TimeModule.Instance;
		Engine.Frames(1);
		ETimeErrorCode? fetched = null;
		timeModule.OnServerTimeFetched += aCode => fetched = aCode;
		timeModule.FetchServerTime();
		Engine.RunUntil(() => fetched != null);
		GameStatusHandler status = new GameStatusHandler();
		bool found = false;
		status.OnGameStatusFound += aHandler => found = true;
		status.FindGameStatus();
		Engine.RunUntil(() => found);

		Assert.Equal(ETimeErrorCode.Success, fetched);
		// Allows a minute of difference either way between the fetched server time and the test
		// machine's clock.
		Assert.InRange((timeModule.ServerTime - DateTime.UtcNow).TotalSeconds, -60, 60);
		// The clock keeps real time, however fast frames run (Unity's realtimeSinceStartup): a match's worth of frames.
		Engine.Frames(4000);
		Assert.InRange((timeModule.ServerTime - DateTime.UtcNow).TotalSeconds, -60, 60);
		// AppManager's game version equals the server's current version after these fetches.
		Assert.Equal(mServer.CurrentVersion, AppManager.Instance.m_GameVersion);
		Assert.True(status.IsGamePlayable);
	}

	[Fact]
	public void ChallengeSentThenCompletedByTheOpponent()
	{
		// Logged in in this order, so the sender's token is the active one when the challenge is
		// sent.
		AuthenticateEmailResponse receiver = LogIn("receiver@example.com"), sender = LogIn("sender@example.com");
		ChallengeFriendRequest send = new ChallengeFriendRequest { ReceiverUserId = receiver.UserDatabaseId.ToString(), SenderScore = 30000, Seed = 42, GameStats = new Dictionary<string, int> { { "pupSlingoVisionUsed", 1 } } };
		Assert.True(Request<ChallengeFriendResponse>(send).IsSuccess);
		// Switches to the receiver, whose challenge list holds the challenge; it is picked out by
		// the sender's id.
		LogIn("receiver@example.com");
		int challengeId = Request<GetUserChallengesResponse>(new GetUserChallengesRequest()).ChallengeList.Find(x => x.SenderId == sender.UserDatabaseId).ChallengeId;

		CompleteChallengeResponse complete = Request<CompleteChallengeResponse>(new CompleteChallengeRequest { ChallengeId = challengeId, ReceiverScore = 45000 });
		ChallengeResultResponse result = Request<ChallengeResultResponse>(new ChallengeResultReceiverRequest { SenderScore = 30000, ReceiverScore = 45000 });
		// A second completion of the same challenge is refused with ChallengeAlreadyCompleted,
		// whatever the score.
		Assert.Equal(EResponseStatusCode.ChallengeAlreadyCompleted, Request<CompleteChallengeResponse>(new CompleteChallengeRequest { ChallengeId = challengeId, ReceiverScore = 1 }).StatusCode);
		LogIn("sender@example.com");
		// Rewards are claimed as the sender.
		ClaimChallengeRewardsResponse claim = Request<ClaimChallengeRewardsResponse>(new ClaimChallengeRewardsRequest { ChallengeId = challengeId });

		Assert.True(complete.IsSuccess);
		// With 45000 against 30000 the receiver wins: 300 XP on completion, and the result request
		// reports 200 ringos won and the same 300 XP.
		Assert.Contains(complete.ItemList, x => x.ItemTemplateId == EItemTemplateId.XP && x.Quantity == 300);
		Assert.Equal(200, result.RingosWon);
		Assert.Equal(300, result.GainedXP);
		Assert.Equal(new[] { EItemTemplateId.XP }, claim.ItemList.ConvertAll(x => x.ItemTemplateId));
		// The sender's claim is XP only: 150, half of the receiver's 300.
		Assert.Equal(150, claim.ItemList[0].Quantity);
		Assert.Equal(EResponseStatusCode.ChallengeRewardAlreadyClaimed, Request<ClaimChallengeRewardsResponse>(new ClaimChallengeRewardsRequest { ChallengeId = challengeId }).StatusCode);
	}

	[Fact]
	public void BundlesArePaidInRingosAndStoreReceiptsRefused()
	{
		LogIn("buyer@example.com");

		PurchaseInGameResponse bundle = Request<PurchaseInGameResponse>(new PurchaseInGameRequest { BundleId = 4 });
		GetUserInventoryResponse inventory = Request<GetUserInventoryResponse>(new GetUserInventoryRequest());
		PurchaseAndroidInAppResponse store = Request<PurchaseAndroidInAppResponse>(new PurchaseAndroidInAppRequest { Receipt = "{}", StoreName = "GooglePlay" });

		// Bundle 4 costs 500 ringos, and the inventory afterwards holds 500 ringos and 2 instant
		// slingos.
		Assert.Equal(500, bundle.PurchaseCost.Quantity);
		Assert.Contains(inventory.ItemsList, x => x.ItemTemplateId == EItemTemplateId.RINGO && x.Quantity == 500);
		Assert.Contains(inventory.ItemsList, x => x.ItemTemplateId == EItemTemplateId.INSTANT_SLINGO && x.Quantity == 2);
		// An empty JSON receipt gets a status other than Success and no purchased items.
		Assert.NotEqual(EResponseStatusCode.Success, store.StatusCode);
		Assert.Null(store.PurchasedItemsList);
	}

	[Fact]
	public void DailyRewardOncePerPeriodAndProfileReadBack()
	{
		LogIn("daily@example.com");

		ProfileDailyRewardResponse first = Request<ProfileDailyRewardResponse>(new ProfileDailyRewardRequest());
		ProfileDailyRewardResponse second = Request<ProfileDailyRewardResponse>(new ProfileDailyRewardRequest());
		GetUserProfileResponse profile = Request<GetUserProfileResponse>(new GetUserProfileRequest());

		Assert.Single(first.ItemList);
		// Asked twice in one period, the second answer is RewardsDailyAlreadyRedeemedToday.
		Assert.Equal(EResponseStatusCode.RewardsDailyAlreadyRedeemedToday, second.StatusCode);
		Assert.True(profile.IsSuccess);
		// The profile's last claim time is parsed and compared as a UTC date with today's.
		Assert.Equal(DateTime.UtcNow.Date, DateTime.Parse(profile.LastDailyRewardClaim).ToUniversalTime().Date);
		Assert.Equal(1, profile.TotalMatchReceived);
	}
}
