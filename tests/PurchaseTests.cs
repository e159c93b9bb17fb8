using System;
using System.Threading;
using UnityEngine;
using Xunit;

// The game's PurchaseModule: Unibill initialised with the coin shop's SKUs from the templates, then a purchase answered unpaid.
public class PurchaseTests
{

	[Fact]
	public void InAppPurchaseIsRefused()
	{
		// The using block stops the server even when an assertion fails.
		using (GameServer.GameServerHost server = Engine.StartServer())
		{
			GameObject serverCom = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Managers/ServerComManager"));
			PurchaseModule purchases = PurchaseModule.Instance;
			TemplateModule templates = TemplateModule.Instance;
			Engine.Frames(1);

			// As the game's loading steps do: the census, then the template files.
			Engine.FetchTemplates();

			bool initialized = false;
			// Subscribed before the call, so an answer that comes at once is still caught.
			purchases.OnInAppPurchasesInitialized += () => initialized = true;
			purchases.InitializeInAppPurchases();
			Engine.RunUntil(() => initialized);
			Assert.True(purchases.IsPurchaseAvailable);

			EPurchaseErrorCode? result = null;
			purchases.OnPurchaseComplete += aCode => result = aCode;
			purchases.PurchaseInAppItem("com.garrarel.slingo.ringos1", "coins");
			Engine.RunUntil(() => result != null);
			// The refused purchase reports PurchaseFailed and leaves no receipt.
			Assert.Equal(EPurchaseErrorCode.PurchaseFailed, result);
			Assert.Null(purchases.LastPurchaseReceipt);

			UnityEngine.Object.Destroy(serverCom);
			Engine.Frames(1);
		}
	}
}
