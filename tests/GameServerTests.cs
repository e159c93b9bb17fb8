using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using allalor.common.json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// The game's requests sent to the game-server stand-in as its WWW channel sends them, and read back into its responses.
public class GameServerTests : IDisposable
{
	private readonly GameServer.GameServerHost mServer = new GameServer.GameServerHost();

	public GameServerTests()
	{
		LocalizationTests.UseRepositoryResources();
		mServer.TemplatesFolder = System.IO.Path.Combine(UnityStubs.Assets.Root, "Templates");
	}

	public void Dispose()
	{
		mServer.Dispose();
	}

	private WWW Send(string aResourceURL, string aJson, string aToken)
	{
		Dictionary<string, string> headers = new Dictionary<string, string> { { "Content-Type", "text/json" } };
		if (aToken != null) headers["Authorization"] = aToken;
		WWW www = new WWW(mServer.Url + aResourceURL, string.IsNullOrEmpty(aJson) ? null : System.Text.Encoding.UTF8.GetBytes(aJson), headers);
		for (int i = 0; i < 2000 && !www.isDone; i++)
		{
			Engine.Frames(1);
			Thread.Sleep(2);
		}
		return www;
	}

	// As WWWRestChannel reads a response: the response type from its JSON, or flagged with the failure's cause.
	private T Request<T>(AbstractRequest aRequest, string aToken) where T : AbstractResponse
	{
		WWW www = Send(aRequest.GetResourceURL(), aRequest.Serialize(), aToken);
		if (!string.IsNullOrEmpty(www.error))
		{
			T failed = Activator.CreateInstance(aRequest.ResponseType) as T;
			failed.FlagRequestAsFailed(WWWUtil.GetRequestFailureCause(www));
			return failed;
		}
		return JSON.FromJson<T>(www.text);
	}

	private AuthenticateEmailResponse SignUp(string aEmail)
	{
		CreateEmailUserAccountRequest create = new CreateEmailUserAccountRequest { Email = aEmail, Password = "secret" };
		Assert.True(Request<CreateEmailUserAccountResponse>(create, null).IsSuccess);
		return Request<AuthenticateEmailResponse>(new AuthenticateEmailRequest { Email = aEmail, Password = "secret" }, null);
	}

	[Fact]
	public void ProfileWithoutSessionIsUnauthorized()
	{
		GetUserProfileResponse response = Request<GetUserProfileResponse>(new GetUserProfileRequest(), null);

		Assert.False(response.IsSuccess);
		Assert.Equal(ERequestFailureCause.Unauthorized, response.FailureCause);
	}

	[Fact]
	public void ChallengeSentThenCompletedByTheOpponent()
	{
		AuthenticateEmailResponse sender = SignUp("sender@example.com"), receiver = SignUp("receiver@example.com");
		ChallengeFriendRequest send = new ChallengeFriendRequest { ReceiverUserId = receiver.UserDatabaseId.ToString(), SenderScore = 30000, Seed = 42, GameStats = new Dictionary<string, int> { { "pupSlingoVisionUsed", 1 } } };
		Assert.True(Request<ChallengeFriendResponse>(send, sender.Token).IsSuccess);
		JToken received = JObject.Parse(Send(EResourceURL.Challenge, null, receiver.Token).text)["challengeList"].First(x => (long)x["senderId"] == sender.UserDatabaseId);
		int challengeId = (int)received["challengeId"];

		CompleteChallengeResponse complete = Request<CompleteChallengeResponse>(new CompleteChallengeRequest { ChallengeId = challengeId, ReceiverScore = 45000 }, receiver.Token);
		ChallengeResultResponse result = Request<ChallengeResultResponse>(new ChallengeResultReceiverRequest { SenderScore = 30000, ReceiverScore = 45000 }, receiver.Token);
		ClaimChallengeRewardsResponse claim = Request<ClaimChallengeRewardsResponse>(new ClaimChallengeRewardsRequest { ChallengeId = challengeId }, sender.Token);

		Assert.True(complete.IsSuccess);
		Assert.Contains(complete.ItemList, x => x.ItemTemplateId == EItemTemplateId.XP && x.Quantity == 300);
		Assert.Equal(200, result.RingosWon);
		Assert.Equal(300, result.GainedXP);
		Assert.Equal(new[] { EItemTemplateId.XP }, claim.ItemList.ConvertAll(x => x.ItemTemplateId));
		Assert.Equal(150, claim.ItemList[0].Quantity);
		Assert.Equal(EResponseStatusCode.ChallengeAlreadyCompleted, Request<CompleteChallengeResponse>(new CompleteChallengeRequest { ChallengeId = challengeId, ReceiverScore = 1 }, receiver.Token).StatusCode);
		Assert.Equal(EResponseStatusCode.ChallengeRewardAlreadyClaimed, Request<ClaimChallengeRewardsResponse>(new ClaimChallengeRewardsRequest { ChallengeId = challengeId }, sender.Token).StatusCode);
	}

	[Fact]
	public void BundlesArePaidInRingosAndStoreReceiptsRefused()
	{
		string token = SignUp("buyer@example.com").Token;

		PurchaseInGameResponse bundle = Request<PurchaseInGameResponse>(new PurchaseInGameRequest { BundleId = 4 }, token);
		GetUserInventoryResponse inventory = Request<GetUserInventoryResponse>(new GetUserInventoryRequest(), token);
		PurchaseAndroidInAppResponse store = Request<PurchaseAndroidInAppResponse>(new PurchaseAndroidInAppRequest { Receipt = "{}", StoreName = "GooglePlay" }, token);

		Assert.Equal(500, bundle.PurchaseCost.Quantity);
		Assert.Contains(inventory.ItemsList, x => x.ItemTemplateId == EItemTemplateId.RINGO && x.Quantity == 500);
		Assert.Contains(inventory.ItemsList, x => x.ItemTemplateId == EItemTemplateId.INSTANT_SLINGO && x.Quantity == 2);
		Assert.NotEqual(EResponseStatusCode.Success, store.StatusCode);
		Assert.Null(store.PurchasedItemsList);
	}

	[Fact]
	public void DailyRewardOncePerPeriodAndProfileReadBack()
	{
		string token = SignUp("daily@example.com").Token;

		ProfileDailyRewardResponse first = Request<ProfileDailyRewardResponse>(new ProfileDailyRewardRequest(), token);
		ProfileDailyRewardResponse second = Request<ProfileDailyRewardResponse>(new ProfileDailyRewardRequest(), token);
		GetUserProfileResponse profile = Request<GetUserProfileResponse>(new GetUserProfileRequest(), token);

		Assert.Single(first.ItemList);
		Assert.Equal(EResponseStatusCode.RewardsDailyAlreadyRedeemedToday, second.StatusCode);
		Assert.True(profile.IsSuccess);
		Assert.Equal(DateTime.UtcNow.Date, DateTime.Parse(profile.LastDailyRewardClaim).ToUniversalTime().Date);
		Assert.Equal(1, profile.TotalMatchReceived);
	}
}
