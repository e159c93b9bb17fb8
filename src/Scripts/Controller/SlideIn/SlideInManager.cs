/*
 * Shows slide-in content screens by enum type on the Main layer, or on the layer the data names.
 * Before handing a screen to SlingoScreenManager, it loads the screen, preloads its listed assets
 * in batches and waits for its Preloader. Each shown screen is pushed onto a stack once its load
 * callback fires, and the close methods tween screens out and pop or clear that stack. Init must
 * run before any show or close, since it creates the stack.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using BelmeZa;

using UnityEngine;

public class SlideInManager : MonoSingleton<SlideInManager>
{
    public RDataWithLayerListConfig m_ScreensRDataList;
    
	private ScreenManager.Layer mDefaultLayer;
    
    public event Action<UIScreen> OnSlideInDisplayed;
    public event Action<UIScreen> OnSlideInClosed;
    
	/// <summary>
	/// The newest slide-in is last. A slide-in that is still loading is not on the stack yet.
	/// </summary>
	private List<UIScreen> mActiveSlideInStack;

	protected override void OnDestroy()
	{
        m_ScreensRDataList = null;
        mDefaultLayer = null;
        mActiveSlideInStack.Clear();
        mActiveSlideInStack = null;
        base.OnDestroy();
    }

	protected override void Init()
	{
        mDefaultLayer = SlingoScreenManager.Instance.GetLayerByName(ELayers.Main.ToString());
        mActiveSlideInStack = new List<UIScreen>();
    }

    public void ShowSlideIn(EScreens.SlideInContent aSlideInType)
    {
        // Uses the shared NullSlideInData.Empty instance, not a fresh one per call.
        ShowSlideInOnScreen(aSlideInType, NullSlideInData.Empty);
    }

    public void ShowSlideIn(AbstractSlideInData aSlideInData)
    {
        ShowSlideInOnScreen(aSlideInData.GetSlideInType(), aSlideInData);
    }

    /// <summary>
    /// Hides through the screen manager directly, with no tween, unlike the close methods below.
    /// </summary>
    public void CloseSlideInByUIScreen(UIScreen aUIScreen)
    {
        ScreenManager.Instance.HideScreen(aUIScreen);
        mActiveSlideInStack.Remove(aUIScreen);
    }

    /// <summary>
    /// Tweens out the last screen if it has a SlideInContentController, then pops it here even when
    /// the entry is null or has no controller. Returns false only for an empty stack.
    /// </summary>
    public bool CloseLatestSlideIn()
    {
        int count = mActiveSlideInStack.Count;
        if (count > 0)
        {
            var screen = mActiveSlideInStack[count - 1];
            if (screen != null)
            {
                var controller = screen.GetComponent<SlideInContentController>();
                if (controller != null)
                {
                    controller.TweenOut();
                }
            }

            mActiveSlideInStack.RemoveAt(count - 1);

            return true;
        }

        return false;
    }

    public void CloseAllSlideTabs()
    {
        // Null entries are skipped, and the stack is cleared afterwards regardless.
        foreach (UIScreen screen in mActiveSlideInStack)
        {
            if (screen != null)
            {
                var controller = screen.GetComponent<SlideInContentController>();
                if (controller != null)
                {
                    controller.TweenOut();
                }
            }
        }

        mActiveSlideInStack.Clear();
    }

    private void ShowSlideInOnScreen(EScreens.SlideInContent aSlideInType, AbstractSlideInData aSlideInData)
    {
        RDataWithLayer data = GetData(aSlideInType);
        if (data == null)
        {
            Logger.Log(ELogCategory.UI, "Slide-In type '" + aSlideInType + "' not found.", ELogLevel.Warning);
            return;
        }

        var sharedExtensionData = VELNOROHandler.GetSharedExtensionData();
        // The analytics name is the config entry's name, not the enum name, and it is logged
        // before loading starts.
        AdModule.Instance.PellaNoBI.LogEvent(EGHBIEvent.UiView, data.RData.name, "-", "-", sharedExtensionData);

        StartCoroutine(ShowSlideInOnScreenCoroutine(data.RData, aSlideInData));
    }

    private IEnumerator ShowSlideInOnScreenCoroutine(RData aSlideInRData, AbstractSlideInData aSlideInData)
    {
        yield return aSlideInRData.Load();

        //preload
        bool isPreloadingDone = false;
        GameObject screenGameObject = aSlideInRData.target as GameObject;
        Preloader preloader = screenGameObject.GetComponent<Preloader>();

        if (preloader != null)
        {
            List<RData> dataToLoad = preloader.GetRDataToLoad();
            List<Coroutine> routineToWait = new List<Coroutine>();

            // A batch is awaited after index 5, 11, 17 and so on, six loads per batch, and any
            // remainder is awaited after the loop.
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

        // No priority is passed here, unlike popups.
        ScreenManager.Layer targetLayer = aSlideInData.TargetLayer != null ? aSlideInData.TargetLayer : mDefaultLayer;
        SlingoScreenManager.Instance.ShowScreen(aSlideInRData, aSlideInData,
            delegate(UIScreen aUIScreen)
        {
            mActiveSlideInStack.Add(aUIScreen);

            if (aSlideInData != null && aSlideInData.ScreenLoadedCallback != null)
            {
                aSlideInData.ScreenLoadedCallback(aUIScreen);
            }
        }, targetLayer);
    }

    public RDataWithLayer GetData(EScreens.SlideInContent aSlideInType)
    {
        return m_ScreensRDataList.GetRDataWithName(aSlideInType.ToString());
    }
}
