using System;
using System.Threading;
using UnityEngine;
using Xunit;

// The game's AdModule (Resources/Managers/AdModule.prefab): a rewarded video loaded and shown through its AdMobHandler
// over Thanos.Ads, then, as MatchSettingsController does, the reward claimed through RewardAdModule at the game-server stand-in.
public class AdTests
{
	private static void RunUntil(Func<bool> aDone)
	{
		for (int i = 0; i < 2000 && !aDone(); i++)
		{
			Engine.Frames(1);
			Thread.Sleep(2);
		}
		Assert.True(aDone());
	}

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
			foreach (EnvironmentConfigContent config in Resources.Load<EnvironmentConfigs>("Config/EnvironmentConfigs").environmentConfigs) config.handshakePort = server.Port;
			if (Thanos.Core.ThanosManager.Instance == null) new GameObject("ThanosManager").AddComponent<Thanos.Core.ThanosManager>();
			GameObject[] managers = { Manager("ServerComManager"), Manager("SlingoScreenManager"), Manager("WaiterManager"), Manager("AudioManager"), Manager("AdModule") };
			TemplateModule templates = TemplateModule.Instance;
			Engine.Frames(1);

			// The templates (AdModule hands AdMobConfig to its AdMobHandler), then a new account signed in, its profile and inventory.
			ETemplateErrorCode? files = null;
			templates.OnTemplateCensusUpdated += aCode => templates.FetchLatestTemplates();
			templates.OnTemplateFilesUpdated += aCode => files = aCode;
			templates.FetchLatestTemplateCensus();
			RunUntil(() => files != null);
			Assert.Equal(ETemplateErrorCode.Success, files);
			AuthenticateEmailResponse session = null;
			ServerComManager.Instance.Request<CreateEmailUserAccountResponse>(new CreateEmailUserAccountRequest { Email = "viewer@example.com", Password = "secret" }, aCreated =>
				ServerComManager.Instance.Authenticate<AuthenticateEmailResponse>(new AuthenticateEmailRequest { Email = "viewer@example.com", Password = "secret" }, aResponse => session = aResponse));
			RunUntil(() => session != null);
			EProfileErrorCode? profile = null;
			ProfileModule.Instance.OnUserProfileFetched += aCode => profile = aCode;
			ProfileModule.Instance.FetchUserProfile();
			RunUntil(() => profile != null);
			EInventoryErrorCode? fetched = null;
			InventoryModule.Instance.OnUserInventoryFetched += aCode => fetched = aCode;
			InventoryModule.Instance.FetchUserInventory();
			RunUntil(() => fetched != null);
			int before = InventoryModule.Instance.PowerUps.GetPowerUpQuantity(EPowerUpType.SlingoVision);

			AdMobHandler adMob = AdModule.Instance.AdMob;
			bool ready = false, rewarded = false, closed = false;
			adMob.OnRewardedVideoReady += () => ready = true;
			adMob.OnRewardedVideoRewarded += () => rewarded = true;
			adMob.OnRewardedVideoClosed += () => closed = true;
			adMob.PreloadRewardedVideo(EAdMobRewardedVideoRequestType.RewardedGameStart);
			RunUntil(() => ready);
			adMob.ShowRewardedVideo(EAdMobRewardedVideoRequestType.RewardedGameStart);
			RunUntil(() => closed);
			Assert.True(rewarded);

			bool? claimed = null;
			RewardAdModule.Instance.OnAdRewardClaimComplete += aSuccess => claimed = aSuccess;
			RewardAdModule.Instance.ClaimAdReward(EAdMobRewardedVideoRequestType.RewardedGameStart);
			RunUntil(() => claimed != null);
			Assert.True(claimed);
			Assert.Equal(before + 1, InventoryModule.Instance.PowerUps.GetPowerUpQuantity(EPowerUpType.SlingoVision));
			Assert.Equal(1, ProfileModule.Instance.UserProfile.RewardAdsConsumed);

			foreach (GameObject manager in managers) UnityEngine.Object.Destroy(manager);
			Engine.Frames(1);
		}
	}
}
