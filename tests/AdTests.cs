using System;
using UnityEngine;
using Xunit;

// The game's AdModule (Resources/Managers/AdModule.prefab, Resources/Ads): a rewarded video loaded and shown through its AdMobHandler
// over Thanos.Ads, then, as MatchSettingsController does, the reward claimed through RewardAdModule at the game-server stand-in.
public class AdTests
{
	private static GameObject Manager(string aName)
	{
		return UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Managers/" + aName));
	}

	[Fact]
	public void RewardedVideoGrantsItsReward()
	{
		LocalizationTests.UseRepositoryResources();
		using (GameServer.GameServerHost server = new GameServer.GameServerHost())
		{
			server.TemplatesFolder = System.IO.Path.Combine(UnityStubs.Assets.Root, "Templates");
			// Every environment points at this server, so whichever one the game picks reaches it.
			foreach (EnvironmentConfigContent config in Resources.Load<EnvironmentConfigs>("Config/EnvironmentConfigs").environmentConfigs) config.handshakePort = server.Port;
			// A TemplateModule left by an earlier test loads from that test's server: a new one here.
			if (TemplateModule.IsInstantiated) UnityEngine.Object.Destroy(TemplateModule.Instance.gameObject);
			// Destroy takes effect at the end of the frame, so one frame passes before a new
			// TemplateModule is made.
			Engine.Frames(1);
			GameObject thanos = new GameObject("ThanosManager");
			thanos.AddComponent<Thanos.Core.ThanosManager>();
			// The scene object the PellaNo BI handler finds by name, as Boot.prefab has it.
			GameObject plugin = new GameObject("PellaNoAnalyticsPlugin");
			plugin.AddComponent<PellaNoAnalyticsPlugin>();
			GameObject[] managers = { thanos, plugin, Manager("ServerComManager"), Manager("SlingoScreenManager"), Manager("WaiterManager"), Manager("AudioManager"), Manager("AdModule") };
			// Made after the old one is gone, and kept so that it can be destroyed at the end.
			TemplateModule templates = TemplateModule.Instance;
			Engine.Frames(1);

			// The templates (AdModule hands AdMobConfig to its AdMobHandler), then a new account signed in, its profile and inventory.
			Engine.FetchTemplates();
			AuthenticateEmailResponse session = null;
			// Authentication is sent only once the account creation has answered.
			ServerComManager.Instance.Request<CreateEmailUserAccountResponse>(new CreateEmailUserAccountRequest { Email = "viewer@example.com", Password = "secret" }, aCreated =>
				ServerComManager.Instance.Authenticate<AuthenticateEmailResponse>(new AuthenticateEmailRequest { Email = "viewer@example.com", Password = "secret" }, aResponse => session = aResponse));
			Engine.RunUntil(() => session != null);
			EProfileErrorCode? profile = null;
			ProfileModule.Instance.OnUserProfileFetched += aCode => profile = aCode;
			ProfileModule.Instance.FetchUserProfile();
			Engine.RunUntil(() => profile != null);
			EInventoryErrorCode? fetched = null;
			InventoryModule.Instance.OnUserInventoryFetched += aCode => fetched = aCode;
			InventoryModule.Instance.FetchUserInventory();
			Engine.RunUntil(() => fetched != null);
			// Coins are read before the claim, so the reward is checked as a difference.
			int before = InventoryModule.Instance.UserCoins.Quantity;

			AdMobHandler adMob = AdModule.Instance.AdMob;
			bool ready = false, rewarded = false, closed = false;
			adMob.OnRewardedVideoReady += () => ready = true;
			adMob.OnRewardedVideoRewarded += () => rewarded = true;
			adMob.OnRewardedVideoClosed += () => closed = true;
			adMob.PreloadRewardedVideo(EAdMobRewardedVideoRequestType.RewardedGameStart);
			Engine.RunUntil(() => ready);
			// Shown only once the preload has reported ready.
			adMob.ShowRewardedVideo(EAdMobRewardedVideoRequestType.RewardedGameStart);
			Engine.RunUntil(() => closed);
			Assert.True(rewarded);

			bool? claimed = null;
			RewardAdModule.Instance.OnAdRewardClaimComplete += aSuccess => claimed = aSuccess;
			// Claimed after the video has closed, as the match settings do.
			RewardAdModule.Instance.ClaimAdReward(EAdMobRewardedVideoRequestType.RewardedGameStart);
			Engine.RunUntil(() => claimed != null);
			Assert.True(claimed);
			// The free match's placement: the ringos a random match costs.
			Assert.Equal(before + 100, InventoryModule.Instance.UserCoins.Quantity);
			Assert.Equal(1, ProfileModule.Instance.UserProfile.RewardAdsConsumed);

			// Not left to the next tests: the ad handlers AdModule made, the FtueModule the profile made (its template handler), the TemplateModule.
			foreach (Component handler in new Component[] { adMob, AdModule.Instance.Adjust, AdModule.Instance.PellaNoBI, FtueModule.Instance, templates }) UnityEngine.Object.Destroy(handler.gameObject);
			foreach (GameObject manager in managers) UnityEngine.Object.Destroy(manager);
			// One frame lets the destroys take effect before the server is disposed.
			Engine.Frames(1);
		}
	}
}
