/*
 * Registers the pooled prefabs the reward popup needs, one instance each: the coin and experience
 * reward prefabs plus each entry in the power-up configuration's preloading list. The coroutine
 * ends at once; readiness is reported when the popup pool finishes loading and OnPoolLoaded calls
 * the preload callback. Unloading removes the coin and experience pools by rebuilding their RData,
 * while the power-up entries are tracked in mLoadedRDataList and removed by UnloadStoredRData.
 */
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class RewardPopupPreloader : Preloader
{
    protected override IEnumerator PreloadCoroutine()
    {
		RData rdata = SlingoPoolManager.Instance.GetRData ("Prefabs/Common/Rewards", "CoinsReward", typeof(GameObject));
		SlingoPoolManager.Instance.PopupPool.AddPool (rdata, 1, EPoolType.DefaultPool.PoolOption);

		rdata = SlingoPoolManager.Instance.GetRData ("Prefabs/Common/Rewards", "ExperienceReward", typeof(GameObject));
		SlingoPoolManager.Instance.PopupPool.AddPool (rdata, 1, EPoolType.DefaultPool.PoolOption);

        // Add powerups prefabs into pool
        List<RData> listRData = ScriptableConfiguration<PowerUpGameConfiguration>.Instance.GetRDataPreloadingList();
        int count = listRData.Count;
        for(int i = 0; i < count; i++)
        {
			rdata = listRData[i];
            SlingoPoolManager.Instance.PopupPool.AddPool(rdata, 1, EPoolType.DefaultPool.PoolOption);

            // Only power-up entries are tracked here; the two fixed prefabs are removed by path in
            // UnloadCoroutine.
            mLoadedRDataList.Add(rdata);
        }

        // Load all pools
        SlingoPoolManager.Instance.PopupPool.Load(OnPoolLoaded);

        yield break;
    }

    void OnPoolLoaded(PoolGroup aPoolGroup)
    {
        if(mPreloadCallback != null)
        {
            mPreloadCallback();
        }
    }

    protected override IEnumerator UnloadCoroutine()
    {
		RData rdata = SlingoPoolManager.Instance.GetRData ("Prefabs/Common/Rewards", "CoinsReward", typeof(GameObject));
		SlingoPoolManager.Instance.PopupPool.RemovePool (rdata);

		rdata = SlingoPoolManager.Instance.GetRData ("Prefabs/Common/Rewards", "ExperienceReward", typeof(GameObject));
		SlingoPoolManager.Instance.PopupPool.RemovePool (rdata);
        
        yield break;
    }

    protected override void UnloadStoredRData()
    {
        int count = mLoadedRDataList.Count;
        for(int i = 0; i < count; i++)
        {
            SlingoPoolManager.Instance.PopupPool.RemovePool(mLoadedRDataList[i]);
        }
        // Cleared so a later preload does not remove the same pools twice.
        mLoadedRDataList.Clear();
    }
}
