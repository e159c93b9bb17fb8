using UnityEngine;
using Xunit;

// The screen framework as the boot sets it up: the manager prefabs of Resources/Managers under SlingoScreenManager.
public class ScreenFrameworkTests
{
	private static GameObject Manager(string aName)
	{
		GameObject go = Object.Instantiate(Resources.Load<GameObject>("Managers/" + aName));
		Engine.Frames(1);
		return go;
	}

	private static bool Shown(string aName)
	{
		GameObject go = GameObject.Find(aName + "(Clone)") ?? GameObject.Find(aName);
		return go != null && go.activeInHierarchy;
	}

	// The waiter shows on the first request and hides when every request is taken back.
	[Fact]
	public void WaiterShowsAndHides()
	{
		LocalizationTests.UseRepositoryResources();
		GameObject screens = Manager("SlingoScreenManager");
		GameObject waiters = Manager("WaiterManager");
		try
		{
			WaiterManager.Instance.DisplayWaiter(EScreens.Waiter.BasicWaiter);
			WaiterManager.Instance.DisplayWaiter(EScreens.Waiter.BasicWaiter);
			Engine.Frames(10);
			Assert.True(Shown("BasicWaiter"));
			WaiterManager.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);
			Engine.Frames(10);
			Assert.True(WaiterManager.Instance.IsWaiterDisplayed);
			Assert.True(Shown("BasicWaiter"));
			WaiterManager.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);
			Engine.Frames(10);
			Assert.False(WaiterManager.Instance.IsWaiterDisplayed);
			Assert.False(Shown("BasicWaiter"));
		}
		finally
		{
			Object.Destroy(waiters);
			Object.Destroy(screens);
			Engine.Frames(1);
		}
	}
}
