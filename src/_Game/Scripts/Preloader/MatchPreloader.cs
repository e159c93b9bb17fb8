/*
 * Prepares and releases the resources a match needs. GetRDataToLoad builds the list of animation
 * data for the base loader, with one entry per value of four grid enums taken from their
 * AnimRDataAttribute. On the way it also registers power-up resources in the generic pool.
 * PreloadCoroutine opens the game atlas bundle and registers the grid and animation prefabs in the
 * shared "GameGrid" pool group. It reports completion through the preload callback once that group
 * loads. UnloadCoroutine undoes the bundle and pool-group setup with the same names and resource
 * keys.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using ObreVik;

public class MatchPreloader : Preloader
{
    public const string GAME_GRID_POOL_NAME = "GameGrid";
    /// <summary>
    /// Assigned outside this class; it is passed to AddPool and RemovePool together with the grid
    /// prefabs.
    /// </summary>
    public RData m_ScoreAnimationRData;

    public MatchPreloader() { }

    public override List<RData> GetRDataToLoad()
    {
        List<RData> returnedList = new List<RData>();
        // Starts from the inherited list through Clone, and the entries added below go only to the
        // new list.
        if (m_RDataToLoad != null && m_RDataToLoad.Count > 0)
        {
            returnedList.AddRange(m_RDataToLoad.Clone());
        }

        var animDataCasePossibleValues = ((EGridCaseState[])System.Enum.GetValues(typeof(EGridCaseState)));
        int animDataCasePossibleValuesCount = animDataCasePossibleValues.Length;
        for (int i = 0; i < animDataCasePossibleValuesCount; ++i)
        {
            // If GetAttribute finds no AnimRDataAttribute on an enum value and returns null, the
            // next line throws.
            var animData = animDataCasePossibleValues[i].GetAttribute<AnimRDataAttribute>();
            var rData = new RData(animData.AnimationPath, animData.AnimationName, typeof(TextAsset));
            returnedList.Add(rData);
        }
        var animDataTierPossibleValues = ((EGridCaseTier[])System.Enum.GetValues(typeof(EGridCaseTier)));
        // The count variable is reused for each enum. The four loops have the same shape, and each
        // adds one TextAsset entry per enum value.
        animDataCasePossibleValuesCount = animDataTierPossibleValues.Length;
        for (int i = 0; i < animDataCasePossibleValuesCount; ++i)
        {
            var animData = animDataTierPossibleValues[i].GetAttribute<AnimRDataAttribute>();
            var rData = new RData(animData.AnimationPath, animData.AnimationName, typeof(TextAsset));
            returnedList.Add(rData);
        }
        var animDataCaseNumberPossibleValues = ((EGridCaseNumber[])System.Enum.GetValues(typeof(EGridCaseNumber)));
        animDataCasePossibleValuesCount = animDataCaseNumberPossibleValues.Length;
        for (int i = 0; i < animDataCasePossibleValuesCount; ++i)
        {
            var animData = animDataCaseNumberPossibleValues[i].GetAttribute<AnimRDataAttribute>();
            var rData = new RData(animData.AnimationPath, animData.AnimationName, typeof(TextAsset));
            returnedList.Add(rData);
        }
        var animDataPatternStatePossibleValues = ((EGridPatternState[])System.Enum.GetValues(typeof(EGridPatternState)));
        animDataCasePossibleValuesCount = animDataPatternStatePossibleValues.Length;
        for (int i = 0; i < animDataCasePossibleValuesCount; ++i)
        {
            var animData = animDataPatternStatePossibleValues[i].GetAttribute<AnimRDataAttribute>();
            var rData = new RData(animData.AnimationPath, animData.AnimationName, typeof(TextAsset));
            returnedList.Add(rData);
        }

        // Power-up resources take a different path. Each gets a pool of size 1 in the generic pool
        // and is recorded in mLoadedRDataList at once, and none is added to the returned list.
        // Calling this method again calls AddPool for them again.
        List<RData> bosterRDatasList = ScriptableConfiguration<PowerUpGameConfiguration>.Instance.GetRDataPreloadingList();

        var bosterCasePossibleValuesCount = bosterRDatasList.Count;
        for (int i = 0; i < bosterCasePossibleValuesCount; ++i)
        {
            RData rData = bosterRDatasList[i];
            SlingoPoolManager.Instance.GenericPool.AddPool(rData, 1, EPoolType.DefaultPool.PoolOption);
            mLoadedRDataList.Add(rData);
        }

        return returnedList;
    }


    protected override IEnumerator PreloadCoroutine()
    {
        // Waits for the atlas bundle before building pools. The name takes the suffix from
        // CurrentDefUsed, and UnloadCoroutine builds the same name to close it.
        yield return MonoSingleton<ResourcesLoader>.Instance.OpenBundle("AtlasGameOnly" + MonoSingleton<NGUIRetinaManager>.Instance.CurrentDefUsed);

        RData gridRData = SlingoPoolManager.Instance.GetRData("Prefabs/Game", "GridCase", typeof(GameObject));
		RData gridOverlayRData = SlingoPoolManager.Instance.GetRData("Prefabs/Game", "GridOverlay", typeof(GameObject));
        RData reelRData = SlingoPoolManager.Instance.GetRData("Prefabs/Game", "ReelSlot", typeof(GameObject));
        RData rocketAnimRData = SlingoPoolManager.Instance.GetRData("Prefabs/Game/Animation", "RocketAnimation", typeof(GameObject));
        RData rocketExplosionRData = SlingoPoolManager.Instance.GetRData("Prefabs/Game/Animation", "RocketExplosion", typeof(GameObject));
        RData timerAnimRData = SlingoPoolManager.Instance.GetRData("Prefabs/Game/Animation", "TimerAnimation", typeof(GameObject));
        RData bombAnimRData = SlingoPoolManager.Instance.GetRData("Prefabs/Game/Animation", "BombAnimation", typeof(GameObject));
        RData blastAnimRData = SlingoPoolManager.Instance.GetRData("Prefabs/Game/Animation", "BlastExplosion", typeof(GameObject));

		PoolGroup gameGridPool = SlingoPoolManager.Instance.GetPoolGroup(GAME_GRID_POOL_NAME);
        // Grid cases and overlays get 25 slots and reel slots get 5, with the capped option; each
        // animation gets a single default pool.
        gameGridPool.AddPool(gridRData, 25, EPoolType.CappedPool.PoolOption);
		gameGridPool.AddPool(gridOverlayRData, 25, EPoolType.CappedPool.PoolOption);
        gameGridPool.AddPool(reelRData, 5, EPoolType.CappedPool.PoolOption);
        gameGridPool.AddPool(rocketAnimRData, 1, EPoolType.DefaultPool.PoolOption);
        gameGridPool.AddPool(rocketExplosionRData, 1, EPoolType.DefaultPool.PoolOption);
        gameGridPool.AddPool(timerAnimRData, 1, EPoolType.DefaultPool.PoolOption);
        gameGridPool.AddPool(bombAnimRData, 1, EPoolType.DefaultPool.PoolOption);
        gameGridPool.AddPool(blastAnimRData, 1, EPoolType.DefaultPool.PoolOption);
        gameGridPool.AddPool(m_ScoreAnimationRData, 1, EPoolType.DefaultPool.PoolOption);

        // Completion is reported from OnPoolLoaded, which runs the preload callback; the coroutine
        // itself ends after starting the load.
        gameGridPool.Load(OnPoolLoaded);
    }

    void OnPoolLoaded(PoolGroup aPoolGroup)
    {
        // The pool group argument is not needed here, and a missing callback is skipped.
        if (mPreloadCallback != null)
        {
            mPreloadCallback();
        }
    }

    protected override IEnumerator UnloadCoroutine()
    {
        MonoSingleton<ResourcesLoader>.Instance.CloseBundle("AtlasGameOnly" + MonoSingleton<NGUIRetinaManager>.Instance.CurrentDefUsed);

        // These lookups must match those in PreloadCoroutine; a prefab added there without a
        // RemovePool here stays registered in the shared group.
        RData gridRData = SlingoPoolManager.Instance.GetRData("Prefabs/Game", "GridCase", typeof(GameObject));
		RData gridOverlayRData = SlingoPoolManager.Instance.GetRData("Prefabs/Game", "GridOverlay", typeof(GameObject));
		RData reelRData = SlingoPoolManager.Instance.GetRData("Prefabs/Game", "ReelSlot", typeof(GameObject));
        RData rocketAnimRData = SlingoPoolManager.Instance.GetRData("Prefabs/Game/Animation", "RocketAnimation", typeof(GameObject));
        RData rocketExplosionRData = SlingoPoolManager.Instance.GetRData("Prefabs/Game/Animation", "RocketExplosion", typeof(GameObject));
        RData timerAnimRData = SlingoPoolManager.Instance.GetRData("Prefabs/Game/Animation", "TimerAnimation", typeof(GameObject));
        RData bombAnimRData = SlingoPoolManager.Instance.GetRData("Prefabs/Game/Animation", "BombAnimation", typeof(GameObject));
        RData blastAnimRData = SlingoPoolManager.Instance.GetRData("Prefabs/Game/Animation", "BlastExplosion", typeof(GameObject));

		PoolGroup gameGridPool = SlingoPoolManager.Instance.GetPoolGroup(GAME_GRID_POOL_NAME);
        // Empties the group's contents first, then drops each pool registration by the same keys
        // used to add it.
        gameGridPool.Clear();
        gameGridPool.RemovePool(gridRData);
		gameGridPool.RemovePool(gridOverlayRData);
		gameGridPool.RemovePool(reelRData);
        gameGridPool.RemovePool(rocketAnimRData);
        gameGridPool.RemovePool(rocketExplosionRData);
        gameGridPool.RemovePool(timerAnimRData);
        gameGridPool.RemovePool(bombAnimRData);
        gameGridPool.RemovePool(blastAnimRData);
        gameGridPool.RemovePool(m_ScoreAnimationRData);
        // Finishes in its first step; nothing here waits.
        yield break;
    }
}
