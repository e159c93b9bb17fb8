/*
 * Opens the how-to-play bundle for the resolution definition in use and adds each RData from
 * m_RDataToLoad to the generic pool with one instance. It then loads the pool and calls the
 * preload callback, if one is set, once loading finishes. Unloading closes the same bundle.
 */
using BelmeZa;
using System.Collections;

public class HowToPlayPreloader : Preloader
{
	protected override IEnumerator PreloadCoroutine()
	{
		yield return MonoSingleton<ResourcesLoader>.Instance.OpenBundle("HowToPlay" + MonoSingleton<NGUIRetinaManager>.Instance.CurrentDefUsed);

		foreach (RData aRData in m_RDataToLoad)
		{
			SlingoPoolManager.Instance.GenericPool.AddPool(aRData, 1, EPoolType.DefaultPool.PoolOption);
			mLoadedRDataList.Add(aRData);
		}

		SlingoPoolManager.Instance.GenericPool.Load(OnPoolLoaded);
	}

	private void OnPoolLoaded(PoolGroup aPoolGroup)
	{
		if (mPreloadCallback != null)
		{
			mPreloadCallback();
		}
	}

	protected override IEnumerator UnloadCoroutine()
	{
		MonoSingleton<ResourcesLoader>.Instance.CloseBundle("HowToPlay" + MonoSingleton<NGUIRetinaManager>.Instance.CurrentDefUsed);
		yield break;
	}
}
