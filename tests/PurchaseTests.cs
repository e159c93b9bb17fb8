using System;
using System.Threading;
using UnityEngine;
using Xunit;

// The game's PurchaseModule: Unibill initialised with the coin shop's SKUs from the templates, then a purchase answered unpaid.
public class PurchaseTests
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

	[Fact]
	public void InAppPurchaseIsRefused()
	{
		LocalizationTests.UseRepositoryResources();
		using (GameServer.GameServerHost server = new GameServer.GameServerHost())
		{
			server.TemplatesFolder = System.IO.Path.Combine(UnityStubs.Assets.Root, "Templates");
			foreach (EnvironmentConfigContent config in Resources.Load<EnvironmentConfigs>("Config/EnvironmentConfigs").environmentConfigs) config.handshakePort = server.Port;
			GameObject serverCom = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Managers/ServerComManager"));
			PurchaseModule purchases = PurchaseModule.Instance;
			TemplateModule templates = TemplateModule.Instance;
			Engine.Frames(1);

			// As the game's loading steps do: the census, then the template files.
			ETemplateErrorCode? census = null, files = null;
			templates.OnTemplateCensusUpdated += aCode => census = aCode;
			templates.OnTemplateFilesUpdated += aCode => files = aCode;
			templates.FetchLatestTemplateCensus();
			RunUntil(() => census != null);
			Assert.Equal(ETemplateErrorCode.Success, census);
			templates.FetchLatestTemplates();
			RunUntil(() => files != null);
			Assert.Equal(ETemplateErrorCode.Success, files);

			bool initialized = false;
			purchases.OnInAppPurchasesInitialized += () => initialized = true;
			purchases.InitializeInAppPurchases();
			RunUntil(() => initialized);
			Assert.True(purchases.IsPurchaseAvailable);

			EPurchaseErrorCode? result = null;
			purchases.OnPurchaseComplete += aCode => result = aCode;
			purchases.PurchaseInAppItem("com.garrarel.slingo.ringos1", "coins");
			RunUntil(() => result != null);
			Assert.Equal(EPurchaseErrorCode.PurchaseFailed, result);
			Assert.Null(purchases.LastPurchaseReceipt);

			UnityEngine.Object.Destroy(serverCom);
			Engine.Frames(1);
		}
	}
}
