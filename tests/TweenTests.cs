/*
 * Starts a LoginToaster's HOTween slide and a TopNavigationView's DOTween ringo count, then steps
 * frames and checks positions and label text at set points. The count uses a new account whose
 * inventory is fetched from the game server. Each test destroys what it made and runs one more
 * frame.
 */
using System;
using System.Threading;
using UnityEngine;
using Xunit;

// Tweens started by the game's own views, run over the simulated time.
public class TweenTests
{
	[Fact]
	public void LoginToasterSlidesDownAndBackWithHOTween()
	{
		LocalizationTests.UseRepositoryResources();
		GameObject localization = new GameObject("Localization");
		localization.AddComponent<LocalizationConfiguration>();
		localization.AddComponent<LocalizationLoader>();

		GameObject toasterObject = new GameObject("LoginToaster");
		LoginToaster toaster = toasterObject.AddComponent<LoginToaster>();
		toaster.m_Container = new GameObject("Container").AddComponent<UIWidget>();
		toaster.m_Container.transform.parent = toasterObject.transform;
		toaster.m_Label = new GameObject("Label").AddComponent<UILabel>();
		// One frame lets the new components start before Show is called.
		Engine.Frames(1);

		toaster.Show();
		Engine.Frames(20); // 0.67 s: the 0.5 s slide down is over
		// The third argument compares to 3 decimal places.
		Assert.Equal(-256f, toaster.m_Container.transform.localPosition.y, 3);
		Engine.Frames(80); // 3.33 s: back up
		Assert.Equal(0f, toaster.m_Container.transform.localPosition.y, 3);
		Assert.Equal("New password sent", toaster.m_Label.text);

		UnityEngine.Object.Destroy(toasterObject);
		UnityEngine.Object.Destroy(localization);
		Engine.Frames(1);
	}


	[Fact]
	public void TopNavigationCountsTheRingosWithDOTween()
	{
		using (GameServer.GameServerHost server = Engine.StartServer())
		{
			GameObject serverCom = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Managers/ServerComManager"));
			InventoryModule inventory = InventoryModule.Instance;
			Engine.Frames(1);

			// A new account, signed in, and its inventory (the starting 1000 ringos).
			AuthenticateEmailResponse session = null;
			// Authentication is chained inside the creation callback, so session is set only after
			// both requests have answered.
			ServerComManager.Instance.Request<CreateEmailUserAccountResponse>(new CreateEmailUserAccountRequest { Email = "counter@example.com", Password = "secret" }, aCreated =>
				ServerComManager.Instance.Authenticate<AuthenticateEmailResponse>(new AuthenticateEmailRequest { Email = "counter@example.com", Password = "secret" }, aResponse => session = aResponse));
			Engine.RunUntil(() => session != null);
			EInventoryErrorCode? fetched = null;
			inventory.OnUserInventoryFetched += aCode => fetched = aCode;
			inventory.FetchUserInventory();
			Engine.RunUntil(() => fetched != null);
			Assert.Equal(1000, inventory.UserCoins.Quantity);

			GameObject header = new GameObject("TopNavigation");
			TopNavigationView view = header.AddComponent<TopNavigationView>();
			view.m_CurrencyLabel = new GameObject("Currency").AddComponent<UICounterLabel>();
			view.m_CurrencyLabel.transform.parent = header.transform;
			// The label starts at 0, so the count runs from 0 up to the fetched 1000.
			view.m_CurrencyLabel.SetFormattedValue(0);

			view.UnsuppressRingoUpdates();
			Engine.Frames(6); // 0.2 s of the 0.5 s count
			// 0.2 s of 0.5 s is 0.4 of the way, and 0.4 x 1000 gives 400, so the count moves
			// evenly over time.
			Assert.Equal(400.Format(), view.m_CurrencyLabel.text);
			Engine.Frames(10);
			// Sixteen frames in all is about 0.53 s, past the 0.5 s count, so the final value
			// shows.
			Assert.Equal(1000.Format(), view.m_CurrencyLabel.text);

			UnityEngine.Object.Destroy(header);
			UnityEngine.Object.Destroy(serverCom);
			Engine.Frames(1);
		}
	}
}
