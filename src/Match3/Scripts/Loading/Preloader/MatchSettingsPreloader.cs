/// <summary>
/// Preloads the match-settings assets by adding one pooled instance for each power-up preload item
/// and each configured m_RDataToLoad entry, then loading the generic pool group and calling the
/// preload callback when it finishes.
/// </summary>
public class MatchSettingsPreloader : Preloader
{
    protected override System.Collections.IEnumerator PreloadCoroutine()
    {
        BelmeZa.PoolGroup aPoolGroup = SlingoPoolManager.Instance.GenericPool;

        System.Collections.Generic.List<BelmeZa.RData> aPreloadRDataList = ScriptableConfiguration<PowerUpGameConfiguration>.Instance.GetRDataPreloadingList();
        int aPreloadRDataCount = aPreloadRDataList.Count;

        for (int i = 0; i < aPreloadRDataCount; ++i)
        {
            BelmeZa.RData lRData = aPreloadRDataList[i];

            // Each entry is also recorded in mLoadedRDataList.
            aPoolGroup.AddPool(lRData, 1, BelmeZa.EPoolType.DefaultPool.PoolOption);

            mLoadedRDataList.Add(lRData);
        }

        int lCountToLoad = m_RDataToLoad.Count;

        for (int i = 0; i < lCountToLoad; ++i)
        {
            BelmeZa.RData lRData = m_RDataToLoad[i];

            aPoolGroup.AddPool(lRData, 1, BelmeZa.EPoolType.DefaultPool.PoolOption);

            mLoadedRDataList.Add(lRData);
        }

        // The coroutine ends right away; completion is reported only through OnPoolLoaded.
        aPoolGroup.Load(OnPoolLoaded);

        yield break;
    }

    private void OnPoolLoaded(BelmeZa.PoolGroup aPoolGroup)
    {
        if (mPreloadCallback != null)
        {
            mPreloadCallback();
        }
    }

    /// <summary>
    /// Unloading does nothing here.
    /// </summary>
    protected override System.Collections.IEnumerator UnloadCoroutine()
    {
        yield break;
    }
}
