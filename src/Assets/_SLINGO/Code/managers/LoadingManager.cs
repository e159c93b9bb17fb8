/*
 * Swaps screen assets while a loading screen is shown. It first releases the assets tracked for
 * the previous screen, then loads the next screen's prefab and the assets its Preloader component
 * lists, in batches. It then waits for the Preloader's own callback, asks Unity to free unused
 * assets and marks the loading screen complete. mLoadedRData records which asset RData belong to
 * each screen, and only one Preloader, the last one loaded, is tracked at a time.
 */
using System;
using BelmeZa;
using allalor.common.patterns;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class LoadingManager : MonoSingleton<LoadingManager>
{
    public int m_MaximumLoadPerFrame = 5;

    private Preloader mActivePreloader;
    /// <summary>
    /// After an unload a screen keeps its key with an emptied list, which is why loading also
    /// treats a zero count as not loaded.
    /// </summary>
    private Dictionary<RData, List<RData>> mLoadedRData = new Dictionary<RData, List<RData>>();

	#region CALLBACKS

    public event Action OnPreloadComplete;

    #endregion

    #region LIFE CYCLE

    protected override void OnDestroy()
    {
        mLoadedRData.Clear();
        base.OnDestroy();
    }

    protected override void Init()
    {
    }

    #endregion

    #region LOADING

    private bool mPreloadingDone;

    private RData mPreviousScreen;
    private RData mNextScreen;
    /// <summary>
    /// The screens are kept in fields that the coroutine reads, so a second call before the first
    /// finishes changes what the first one unloads and loads.
    /// </summary>
    public void StartLoading(SlingoScreenLoading aLoadingScreen, RData aPreviousScreen, RData aNextScreen)
    {
        mPreviousScreen = aPreviousScreen;
        mNextScreen = aNextScreen;
        this.StartCoroutineAdvanced(LoadScreenCoroutine(aLoadingScreen));
    }

    private IEnumerator LoadScreenCoroutine(SlingoScreenLoading aLoadingScreen)
    {
        // UNLOAD PREVIOUS SCREEN
        if (!RData.IsNullOrEmpty(mPreviousScreen) && mLoadedRData.ContainsKey(mPreviousScreen))
        {
            yield return this.StartCoroutineAdvanced(UnloadData(mPreviousScreen));
        }

        // LOAD NEW SCREEN
        if (!RData.IsNullOrEmpty(mNextScreen))
        {
            // A screen that still has loaded assets is not loaded again; only its unused assets
            // are cleared and the loading screen completes.
            if (!mLoadedRData.ContainsKey(mNextScreen) || mLoadedRData[mNextScreen].Count == 0)
            {
                yield return this.StartCoroutineAdvanced(LoadData(mNextScreen));
            }
        }

        ClearMemory();

        aLoadingScreen.FlagScreenLoadingAsCompleted();
    }

    private IEnumerator LoadData(RData aScreenRData)
    {
        yield return aScreenRData.Load();
        // Reset after the prefab loads and before Preload, so the wait loop below cannot see a
        // true value left over from a previous screen.
        mPreloadingDone = false;

        // Load assets to be loaded
        GameObject screenGameObject = aScreenRData.target as GameObject;
        mActivePreloader = screenGameObject.GetComponent<Preloader>();

        if (mActivePreloader != null)
        {
            if (!mLoadedRData.ContainsKey(aScreenRData))
            {
                mLoadedRData.Add(aScreenRData, new List<RData>());
            }

            List<RData> dataToLoad = mActivePreloader.GetRDataToLoad();

            List<Coroutine> routineToWait = new List<Coroutine>();
            List<RData> loadedData = new List<RData>();
            // Loads are started in batches, and the coroutine waits at each batch boundary. With
            // the default 5 and 12 items, it waits after starting items 0 to 5, again after 6 to
            // 10, and once more for item 11 after the loop.
            int currentMax = m_MaximumLoadPerFrame;
            for (int i = 0; i < dataToLoad.Count; ++i)
            {
                // Each RData is converted to the current display definition, and the converted one
                // is what gets stored and disposed later.
                RData rdataToLoad = NGUIRetinaManager.ConvertRDataToCurrenDef(dataToLoad[i]);
                loadedData.Add(rdataToLoad);
                routineToWait.Add(rdataToLoad.Load());
                if (i == currentMax)
                {
                    yield return MultiRoutine.StartCoroutines(this, routineToWait.ToArray());
                    routineToWait.Clear();
                    currentMax += m_MaximumLoadPerFrame;
                }
            }
            if (routineToWait.Count > 0)
            {
                yield return MultiRoutine.StartCoroutines(this, routineToWait.ToArray());
            }

            // store the data list of this screen
            mLoadedRData[aScreenRData] = loadedData;

            mActivePreloader.Preload(OnScreenPreloadComplete);
            // Waits frame by frame until the Preloader calls OnScreenPreloadComplete.
            while (!mPreloadingDone)
            {
                yield return null;
            }
        }

        // Call Callback
        if (OnPreloadComplete != null)
        {
            // Fires even when the screen has no Preloader, right after the prefab itself loads.
            OnPreloadComplete();
        }

		yield break;
    }

    private void OnScreenPreloadComplete()
    {
        mPreloadingDone = true;
    }

    private IEnumerator UnloadData(RData aScreenRData)
    {
        // Unloads whichever Preloader is active, which belongs to the last screen loaded, not
        // necessarily to aScreenRData.
        if (mActivePreloader != null)
        {
            mActivePreloader.Unload();
            mActivePreloader = null;
        }

        int currentMax = m_MaximumLoadPerFrame;
        List<RData> rDataList = mLoadedRData[aScreenRData];
        int count = rDataList.Count;
        for (int i = 0; i < count; ++i)
        {
            rDataList[i].Dispose();
            if (i == currentMax)
            {
                yield return null;
                currentMax += currentMax;
            }
        }
        // The list is cleared but the key stays, matching the Count == 0 check used when loading.
        mLoadedRData[aScreenRData].Clear();

        ClearMemory();
    }

    public void ClearMemory()
    {
        // Asks Unity to release assets that nothing references any more, such as those just
        // disposed.
        Resources.UnloadUnusedAssets();
    }
    #endregion
}
