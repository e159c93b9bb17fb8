/*
 * Reference-counts requests for one waiter screen on a fixed layer. The first show request loads
 * the screen, and the last hide request or a forced hide removes it. A screen that finishes
 * loading after all requests are gone is hidden at once.
 */
using BelmeZa;

public class WaiterDisplay
{
	private ScreenManager.Layer mTargetLayer;
	private RData mWaiterRData;
	private UIScreen mWaiterScreen;
	private int mWaiterRequestCount;

	public WaiterDisplay(ScreenManager.Layer aTargetLayer, RData aWaiterRData)
	{
		this.mTargetLayer = aTargetLayer;
		this.mWaiterRData = aWaiterRData;
	}

	public void Destroy()
	{
		this.mTargetLayer = null;
		this.mWaiterRData = null;
		this.mWaiterScreen = null;
	}

	public bool IsDisplayed
	{
		get
		{
			return this.mWaiterRequestCount > 0;
		}
	}

	public bool RequestShow()
	{
		this.mWaiterRequestCount++;
		// True only on the zero-to-one transition; the sequence Show, Show, Hide, Hide returns
		// true, false, false, true.
		if (this.mWaiterRequestCount == 1)
		{
			if (this.mWaiterScreen == null)
			{
				this.DisplayScreen();
			}
			return true;
		}
		return false;
	}

	public bool RequestHide()
	{
		if (this.mWaiterRequestCount > 0)
		{
			this.mWaiterRequestCount--;
			if (this.mWaiterRequestCount == 0)
			{
				if (this.mWaiterScreen != null)
				{
					SlingoScreenManager.Instance.HideScreen(this.mWaiterScreen);
					this.mWaiterScreen = null;
				}
				return true;
			}
		}
		return false;
	}

	public bool RequestHideForced()
	{
		if (this.mWaiterRequestCount > 0)
		{
			this.mWaiterRequestCount = 0;
			if (this.mWaiterScreen != null)
			{
				SlingoScreenManager.Instance.HideScreen(this.mWaiterScreen);
				this.mWaiterScreen = null;
			}
			return true;
		}
		return false;
	}

	private void DisplayScreen()
	{
		SlingoScreenManager.Instance.ShowScreen(this.mWaiterRData, new System.Action<UIScreen>(this.OnWaiterLoaded), this.mTargetLayer);
	}

	private void OnWaiterLoaded(UIScreen aUIScreen)
	{
		// A second load is started if the waiter is hidden then shown again before the first load
		// ends; that duplicate is hidden here.
		if (this.mWaiterScreen != null)
		{
			SlingoScreenManager.Instance.HideScreen(aUIScreen);
			return;
		}
		this.mWaiterScreen = aUIScreen;
		if (this.mWaiterRequestCount == 0)
		{
			SlingoScreenManager.Instance.HideScreen(this.mWaiterScreen);
			this.mWaiterScreen = null;
		}
	}
}
