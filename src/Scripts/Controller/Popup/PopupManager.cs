/*
 * Opens and closes popup screens by enum type. Each request becomes popup data and is resolved to
 * a config entry. A coroutine then loads the screen, runs its Preloader if it has one, and shows
 * it on the Popups layer unless the data names another layer. Shown popups go into an ordered
 * active list that the close methods and ActivePopupsCount read. Block makes later show requests
 * return silently until Unblock.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using BelmeZa;

using UnityEngine;

using ScreenManager = BelmeZa.ScreenManager;

public class PopupManager : MonoSingleton<PopupManager>
{
	public RDataWithLayerListConfig m_PopupRDataList;
	private ScreenManager.Layer mDefaultLayer;
	private bool mIsBlocked;

	/// <summary>
	/// Newest popup is last. A screen is added only when ShowScreen's callback fires and only if
	/// its data has IsAddedToActiveList set.
	/// </summary>
	private List<UIScreen> mActivePopupList = new List<UIScreen>();
	private List<QueuedPopupInfo> mQueuedPopupList = new List<QueuedPopupInfo>();


	protected override void OnDestroy()
	{
		m_PopupRDataList = null;
		mActivePopupList.Clear();
		mActivePopupList = null;
		mDefaultLayer = null;
		mQueuedPopupList.Clear();
		mQueuedPopupList = null;
		base.OnDestroy();
	}

	protected override void Init()
	{
		mDefaultLayer = SlingoScreenManager.Instance.GetLayerByName(ELayers.Popups.ToString());
	}

	public void ShowPopup(EScreens.Popup aPopupType, Action<EPopupResult> aCloseCallbackMethod = null)
	{
		var data = new NullPopupData();
		data.PopupClosedCallback = aCloseCallbackMethod;
		ShowPopupOnScreen(aPopupType, data);
	}

	public void ShowPopup(AbstractPopupData aPopupData)
	{
		ShowPopupOnScreen(aPopupData.GetPopupType(), aPopupData);
	}

	public void ShowPopup(EScreens.Popup aPopupType, object aParameters, Action<EPopupResult> aPopupClosedCallback, Action<UIScreen> aScreenLoadedCallback = null, int aPriority = 0)
	{
		var data = new NullPopupData();
		data.Priority = aPriority;
		data.ScreenLoadedCallback = aScreenLoadedCallback;
		data.PopupClosedCallback = aPopupClosedCallback;
		data.RawData = aParameters;

		ShowPopupOnScreen(aPopupType, data);
	}

    /// <summary>
    /// BasePopupController.ClosePopup ends here. Removing a screen that is not listed does nothing,
    /// and the screen is hidden either way.
    /// </summary>
    public void ClosePopupByUIScreen(UIScreen aUIScreen)
	{
		mActivePopupList.Remove(aUIScreen);
		ScreenManager.Instance.HideScreen(aUIScreen);
	}

	public void ClosePopupByType(EScreens.Popup aPopupType)
	{
		RDataWithLayer data = GetData(aPopupType);
		if (ScreenManager.Instance.ContainsScreen(data.RData))
		{
			var screen = ScreenManager.Instance.GetScreen(data.RData);
			mActivePopupList.Remove(screen);
			ScreenManager.Instance.HideScreen(data.RData);
		}
	}

	public void CloseAllPopups()
	{
		CloseAllPopups(mDefaultLayer);
	}

	/// <summary>
	/// Hides every tracked popup whatever its layer, replaces the list with an empty one, then
	/// hides the whole aLayer through the screen manager.
	/// </summary>
	public void CloseAllPopups(ScreenManager.Layer aLayer)
	{
		for (int i = 0; i < mActivePopupList.Count; i++)
		{
			ScreenManager.Instance.HideScreen(mActivePopupList[i]);
		}

		mActivePopupList = new List<UIScreen>();

		SlingoScreenManager.Instance.HideScreenLayer(aLayer);
	}

	/// <summary>
	/// Only hides the layer; the active list is not touched, so ActivePopupsCount still includes
	/// popups tracked on it.
	/// </summary>
	public void ClosePopupLayer(ELayers layer)
	{
		SlingoScreenManager.Instance.HideScreenLayer(SlingoScreenManager.Instance.GetLayerByName(layer.ToString())); ;
		
	}

	/// <summary>
	/// Closes the newest tracked popup as Cancel, which runs its closed callback and, through
	/// ClosePopupByUIScreen, drops it from the list. Returns true whenever the list is non-empty,
	/// whether or not a controller was found.
	/// </summary>
	public bool CloseLastPopup()
	{
		if (mActivePopupList.Count > 0)
		{
			var screen = mActivePopupList[mActivePopupList.Count - 1];
			var controller = screen.GetComponent<BasePopupController>();
			if (controller != null)
			{
				controller.ClosePopup(EPopupResult.Cancel);
			}

			return true;
		}

		return false;
	}

	public void ShowQueuedPopups()
	{
		// Each entry goes through ShowPopupOnScreen, so while blocked the entries are skipped and
		// the list is still cleared.
		for (int i = 0; i < mQueuedPopupList.Count; i++)
		{
			QueuedPopupInfo info = mQueuedPopupList[i];
			ShowPopupOnScreen(info.PopupType, info.PopupData);
		}
		mQueuedPopupList.Clear();
	}

	public void DisplayGenericError(Action<EPopupResult> aPopupClosedCallback = null, Enum aErrorCode = null)
	{
		// A lost connection replaces the generic message with the interrupt message. Outside the
		// live environment, a non-null error code's enum name is appended on a new line.
		string errorMsg = EPopupStringId.GetString(EPopupStringId.POPUP_LABEL_SOMETHINGWENTWRONG);
		if (!NetworkMessager.Instance.IsConnected) errorMsg = EPopupStringId.GetString(EPopupStringId.POPUP_LABEL_INTERRUPTMESSAGE1);
		if (!EnvironmentUtil.IsLiveEnvironment && aErrorCode != null) errorMsg += "\n" + aErrorCode.ToString();

		GenericMessagePopupData data = new GenericMessagePopupData();
		data.TitleLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_TITLE_ERROR);
		data.SpecificMessage = errorMsg;
		data.ButtonLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_BTN_OK);
		data.PopupClosedCallback = aPopupClosedCallback;

		ShowPopup(data);
	}

	public void DisplayGenericError(string aMessage, Action<EPopupResult> aPopupClosedCallback = null, Enum aErrorCode = null)
	{
		string errorMsg = aMessage;
		if (!EnvironmentUtil.IsLiveEnvironment && aErrorCode != null) errorMsg += "\n" + aErrorCode.ToString();

		GenericMessagePopupData data = new GenericMessagePopupData();
		data.TitleLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_TITLE_ERROR);
		data.SpecificMessage = errorMsg;
		data.ButtonLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_BTN_OK);
		data.PopupClosedCallback = aPopupClosedCallback;

		ShowPopup(data);
	}

	private void ShowPopupOnScreen(EScreens.Popup aPopupType, AbstractPopupData aPopupData)
	{
		// Blocked requests are dropped, not queued.
		if (mIsBlocked)return;

		RDataWithLayer data = GetData(aPopupType);
		if (data == null)
		{
			Logger.Log(ELogCategory.UI, "Popup type '" + aPopupType + "' not found.", ELogLevel.Warning);
			return;
		}

		// StartCoroutine runs only up to the first yield, the asset load, so the UI-view event
		// below is logged before the screen is shown.
		StartCoroutine(ShowPopupOnScreenCoroutine(data.RData, aPopupData));

		var sharedExtensionData = VELNOROHandler.GetSharedExtensionData();
		AdModule.Instance.PellaNoBI.LogEvent(EGHBIEvent.UiView, aPopupType.ToString(), "-", "-", sharedExtensionData);
	}

	private IEnumerator ShowPopupOnScreenCoroutine(RData aPopupRData, AbstractPopupData aPopupData)
	{
		yield return aPopupRData.Load();

		//preload
		bool isPreloadingDone = false;
		GameObject screenGameObject = aPopupRData.target as GameObject;
		Preloader preloader = screenGameObject.GetComponent<Preloader>();

		if (preloader != null)
		{
			List<RData> dataToLoad = preloader.GetRDataToLoad();
			List<Coroutine> routineToWait = new List<Coroutine>();

			// A batch is awaited after index 5, 11, 17 and so on, so each batch holds six loads.
			// For example, 13 entries wait on 0–5, then 6–11, then 12 alone after the loop.
			int currentMax = 5;
			int count = dataToLoad.Count;
			for (int i = 0; i < count; i++)
			{
				routineToWait.Add(dataToLoad[i].Load());

				if (i == currentMax)
				{
					yield return MultiRoutine.StartCoroutines(this, routineToWait.ToArray());
					routineToWait.Clear();
					currentMax += 5;
				}
			}

			if (routineToWait.Count > 0)
				yield return MultiRoutine.StartCoroutines(this, routineToWait.ToArray());

			preloader.Preload(() => isPreloadingDone = true);
			while (!isPreloadingDone)
				yield return null;
		}

		ScreenManager.Layer targetLayer = aPopupData.TargetLayer != null ? aPopupData.TargetLayer : mDefaultLayer;
		// The delegate runs once the screen is up, so ActivePopupsCount does not include popups
		// that are still loading.
		SlingoScreenManager.Instance.ShowScreen(aPopupRData, aPopupData, delegate(UIScreen aUIScreen)
		{
			if (aPopupData.IsAddedToActiveList)
			{
				mActivePopupList.Add(aUIScreen);
			}

			if (aPopupData != null && aPopupData.ScreenLoadedCallback != null)
			{
				aPopupData.ScreenLoadedCallback.Invoke(aUIScreen);
			}
		}, targetLayer, aPopupData.Priority);
	}

	/// <summary>
	/// The key is the enum value's name; EScreens.Popup.None looks up "None".
	/// </summary>
	public RDataWithLayer GetData(EScreens.Popup aPopupType)
	{
		return m_PopupRDataList.GetRDataWithName(aPopupType.ToString());
	}

	public int ActivePopupsCount
	{
		get { return mActivePopupList.Count; }
	}

	public void Block()
	{
		mIsBlocked = true;
	}

	public void Unblock()
	{
		mIsBlocked = false;
	}

	#region SubClasses

	private struct QueuedPopupInfo
	{
		public EScreens.Popup PopupType;
		public AbstractPopupData PopupData;
	}

	#endregion
}
