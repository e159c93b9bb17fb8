/*
 * Prepares the Welcome slide-in's resources. The coroutine opens the Welcome bundle for the
 * current display definition, registers each requested resource in the generic pool with one
 * instance, and starts the pool load, whose completion invokes the preload callback if one is set.
 * Unloading closes a bundle name built the same way, so both names must match.
 */
using System.Collections;
using BelmeZa;

/// <summary>
///   <para>Class used to preload all the resources needed to display Welcome Slide-In.</para>
/// </summary>
public class WelcomePreloader : Preloader
{
    public WelcomePreloader()
    {
    }

    protected override IEnumerator PreloadCoroutine()
    {
        yield return MonoSingleton<ResourcesLoader>.Instance.OpenBundle("Welcome" + MonoSingleton<NGUIRetinaManager>.Instance.CurrentDefUsed);

        foreach (RData sRData in m_RDataToLoad)
        {
            SlingoPoolManager.Instance.GenericPool.AddPool(sRData, 1, EPoolType.DefaultPool.PoolOption);
            mLoadedRDataList.Add(sRData);
        }

        SlingoPoolManager.Instance.GenericPool.Load(OnPoolLoaded);
    }

    void OnPoolLoaded(PoolGroup aPoolGroup)
    {
        if (mPreloadCallback != null)
            mPreloadCallback();
    }

    protected override IEnumerator UnloadCoroutine()
    {
        MonoSingleton<ResourcesLoader>.Instance.CloseBundle("Welcome" + MonoSingleton<NGUIRetinaManager>.Instance.CurrentDefUsed);

        yield break;
    }
}
