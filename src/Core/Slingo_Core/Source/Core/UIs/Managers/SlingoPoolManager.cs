using UnityEngine;
using System;
using System.Collections.Generic;
using BelmeZa;

/// <summary>
/// Caches three named pool groups and one RData per resource name.
/// </summary>
public class SlingoPoolManager : PoolManager
{
    #region Constants
    /// <summary>
    /// Name of the generic pool.
    /// </summary>
    public const string GENERIC_POOL_NAME = "GenericPool";
    /// <summary>
    /// Name of the pop-up pool.
    /// </summary>
    public const string POPUP_POOL_NAME = "PopupPool";
    /// <summary>
    /// Name of the FX pool.
    /// </summary>
    public const string FX_POOL_NAME = "FXPool";
    #endregion
    #region Attributes
    private PoolGroup mGenericPool = null;
    private PoolGroup mPopupPool = null;
    private PoolGroup mFXPool = null;
    private Dictionary<string, RData> mPrepooledRData = new Dictionary<string, RData>();
    #endregion
    /// <summary>
    /// Gets the SlingoPoolManager instance.
    /// </summary>
    public static SlingoPoolManager Instance
    {
        get
        {
            // Null when the registered PoolManager singleton is not a SlingoPoolManager.
            return MonoSingleton<PoolManager>.Instance as SlingoPoolManager;
        }
    }

    /// <summary>
    /// Destroy component.
    /// </summary>
    protected override void OnDestroy()
    {
        // Each group gets its own try, so one failing group does not stop the others. Only
        // NullReferenceException is caught, and any other exception propagates.
        if (mGenericPool != null)
        {
            try
            {
                DestroyPoolGroup(mGenericPool);
            }
            catch (NullReferenceException aNullReferenceException)
            {
		        global::Logger.Log(ELogCategory.UI, "SlingoPoolManager::OnDestroy function threw a null exception - mGenericPool: " + aNullReferenceException.Message, ELogLevel.Error);
            }
            // Cleared even when destruction threw, so a later read looks the group up again.
            mGenericPool = null;
        }
        if (mPopupPool != null)
        {
            try
            {
                DestroyPoolGroup(mPopupPool);
            }
            catch (NullReferenceException aNullReferenceException)
            {
                global::Logger.Log(ELogCategory.UI, "SlingoPoolManager::OnDestroy function threw a null exception - mPopupPool: " + aNullReferenceException.Message, ELogLevel.Error);
            }
            mPopupPool = null;
        }
        if (mFXPool != null)
        {
            try
            {
                DestroyPoolGroup(mFXPool);
            }
            catch (NullReferenceException aNullReferenceException)
            {
                global::Logger.Log(ELogCategory.UI, "SlingoPoolManager::OnDestroy function threw a null exception - mFXPool: " + aNullReferenceException.Message, ELogLevel.Error);
            }
            mFXPool = null;
        }
        base.OnDestroy();
    }
    /// <summary>
    /// Gets the generic pool.
    /// </summary>
    public PoolGroup GenericPool
    {
        get
        {
            // Looked up lazily and cached. A null result is not cached, so the lookup repeats on
            // the next read.
            if (mGenericPool == null)
            {
                mGenericPool = Instance.GetPoolGroup(GENERIC_POOL_NAME);
            }
            return mGenericPool;
        }
    }
    /// <summary>
    /// Gets the pop-up pool.
    /// </summary>
    public PoolGroup PopupPool
    {
        get
        {
            if (mPopupPool == null)
            {
                mPopupPool = Instance.GetPoolGroup(POPUP_POOL_NAME);
            }
            return mPopupPool;
        }
    }
    /// <summary>
    /// Gets the FX pool.
    /// </summary>
    public PoolGroup FXPool
    {
        get
        {
            if (mFXPool == null)
            {
                mFXPool = Instance.GetPoolGroup(FX_POOL_NAME);
            }
            return mFXPool;
        }
    }
    /// <summary>
    /// Gets the RData corresponding to the specified name and path
    /// </summary>
    /// <param name="aPath">The path</param>
    /// <param name="aName">The name</param>
    /// <param name="aType">Resource type</param>
    /// <returns>The instance of the RData corresponding to the specified path and name.</returns>
    public RData GetRData(string aPath, string aName, Type aType)
    {
        // Keyed by name only. After GetRData("A", "Hud", t), a call GetRData("B", "Hud", t)
        // returns the first RData with path "A".
        if (!mPrepooledRData.ContainsKey(aName))
        {
            RData lRData = new RData(aPath, aName, aType);
            mPrepooledRData.Add(aName, lRData);       
        }
        return mPrepooledRData[aName];
    }
}
