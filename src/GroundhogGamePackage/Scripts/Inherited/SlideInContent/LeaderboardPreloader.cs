/*
 * Preloads the leaderboard screen's assets. It loads the view's character resource when a
 * LeaderboardView sits on the same object, then adds each listed RData to the generic pool with
 * one instance and reports completion through the preload callback once the pool has loaded.
 */
using System.Collections;

public class LeaderboardPreloader : Preloader

{
    protected override IEnumerator PreloadCoroutine()
    {
        LeaderboardView view = GetComponent<LeaderboardView>();

        if (view != null)
        {
            BelmeZa.RData charactersRData = view.m_CharactersRData;
            charactersRData = NGUIRetinaManager.ConvertRDataToCurrenDef(charactersRData);
            yield return charactersRData.Load();
        }

        foreach (BelmeZa.RData rData in m_RDataToLoad)
        {
            SlingoPoolManager.Instance.GenericPool.AddPool(rData, 1, BelmeZa.EPoolType.DefaultPool.PoolOption);
            mLoadedRDataList.Add(rData);
        }

        SlingoPoolManager.Instance.GenericPool.Load(OnPoolLoaded);
    }

    private void OnPoolLoaded(BelmeZa.PoolGroup aPoolGroup)
    {
        if (mPreloadCallback != null)
        {
            mPreloadCallback();
        }
    }

    /// <summary>
    /// Pooled resources are not released here.
    /// </summary>
    protected override IEnumerator UnloadCoroutine()
    {
        yield break;
    }
}
