using System;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

/// <summary>
/// The game's screen manager: changes the game screens by their EScreens.Game name (UIManager gives their RData),
/// remembers where the back button leads, and sends the back key to the last registered popup or slide-in
/// (to the current game screen when none is open). As an NGUIScreenManager, a screen's NGUI cameras take input only while it does.
/// </summary>
public class SlingoScreenManager : NGUIScreenManager
{
	#region Attributes
	private EScreens.Game mCurrentGameScreen = EScreens.Game.None;
	private EScreens.Game mBackButtonNextContext = EScreens.Game.None;
	private readonly List<IBackButtonManagable> mBackButtonStack = new List<IBackButtonManagable>();
	#endregion

	public static new SlingoScreenManager Instance
	{
		get { return ScreenManager.Instance as SlingoScreenManager; }
	}

	/// <summary>
	/// The game screen shown last.
	/// </summary>
	public EScreens.Game CurrentGameScreen
	{
		get { return mCurrentGameScreen; }
	}

	/// <summary>
	/// The game screen the back button of the current screen leads to.
	/// </summary>
	public EScreens.Game BackButtonNextContext
	{
		get { return mBackButtonNextContext; }
	}

	#region Game screens
	/// <summary>
	/// Changes to that game screen; its back button leads to the screen shown now.
	/// </summary>
	public Coroutine ChangeScreen(EScreens.Game aScreen)
	{
		return ChangeScreen(aScreen, mCurrentGameScreen);
	}

	/// <summary>
	/// Changes to that game screen; its back button leads to aBackContext.
	/// </summary>
	public Coroutine ChangeScreen(EScreens.Game aScreen, EScreens.Game aBackContext)
	{
		RDataWithLayer lData = UIManager.Instance.GetData(aScreen);
		if (lData == null)
		{
			Logger.Log(ELogCategory.UI, "Screen '" + aScreen + "' not found.", ELogLevel.Warning);
			return null;
		}

		mCurrentGameScreen = aScreen;
		mBackButtonNextContext = aBackContext;

		// A screen with a preloader comes through the loading screen: the LoadingManager preloads its data meanwhile.
		RDataWithLayer lLoading = UIManager.Instance.GetData(EScreens.Game.LoadingScreen);
		GameObject lScreenObject = lData.RData.target as GameObject;
		if (lLoading != null && lScreenObject != null && lScreenObject.GetComponent<Preloader>() != null)
		{
			LoadingScreen_SetLoading(lLoading.RData);
		}

		return ChangeScreen(lData.RData);
	}
	#endregion

	#region Screen Showing
	public Coroutine ShowScreen(RData aScreen, object aInitInfos, Action<UIScreen> aCallback, Layer aLayer)
	{
		return ShowScreen(aScreen, aInitInfos, aCallback, aLayer, 0, false);
	}

	public Coroutine ShowScreen(RData aScreen, object aInitInfos, Action<UIScreen> aCallback, Layer aLayer, int aPriority)
	{
		return ShowScreen(aScreen, aInitInfos, aCallback, aLayer, aPriority, false);
	}
	#endregion

	#region Loading
	private void Start()
	{
		OnLoadingScreenLoaded += OnLoadingScreenReady;
	}

	private void OnDestroy()
	{
		OnLoadingScreenLoaded -= OnLoadingScreenReady;
	}

	private void OnLoadingScreenReady(UIScreenLoading aLoadingScreen)
	{
		LoadingManager.Instance.StartLoading(aLoadingScreen as SlingoScreenLoading, aLoadingScreen.m_PreviousScreen, aLoadingScreen.m_NextScreen);
	}
	#endregion

	#region Back Button
	/// <summary>
	/// The last one registered gets the back button.
	/// </summary>
	public void Register(IBackButtonManagable aManagable)
	{
		mBackButtonStack.Remove(aManagable);
		mBackButtonStack.Add(aManagable);
	}

	public void Unregister(IBackButtonManagable aManagable)
	{
		mBackButtonStack.Remove(aManagable);
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && mBackButtonStack.Count > 0)
		{
			mBackButtonStack[mBackButtonStack.Count - 1].ExecuteBackButton();
		}
		else if (Input.GetKeyDown(KeyCode.Escape) && UIManager.Instance.GetData(mCurrentGameScreen) != null)
		{
			// No popup or slide-in open: the current game screen handles the back button
			BaseController lScreen = GetScreen(UIManager.Instance.GetData(mCurrentGameScreen).RData) as BaseController;
			if (lScreen != null)
			{
				lScreen.ExecuteBackAction();
			}
		}
	}
	#endregion
}
