/*
 * Shows and hides waiter displays by type on the Transitions layer. Each type gets one
 * WaiterDisplay, created on first use from the config entry whose name matches the enum name, then
 * cached. Show and hide only forward requests to that display. Init must run before any call, as
 * it creates the cache.
 */
using System;
using System.Collections.Generic;

using BelmeZa;

using UnityEngine;

using ScreenManager = BelmeZa.ScreenManager;

public class WaiterManager : MonoSingleton<WaiterManager>
{
    public RDataListConfig ScreensDataList;

    private ScreenManager.Layer mTargetLayer;
    
    private Dictionary<EScreens.Waiter, WaiterDisplay> mWaiterCollection;

    protected override void OnDestroy()
    {
        ScreensDataList = null;

        foreach (WaiterDisplay waiter in mWaiterCollection.Values)
        {
            waiter.Destroy();
        }
        mWaiterCollection.Clear();
        mWaiterCollection = null;
        mTargetLayer = null;

        base.OnDestroy();
    }

    protected override void Init()
    {
        mTargetLayer = SlingoScreenManager.Instance.GetLayerByName(ELayers.Transitions.ToString());
        mWaiterCollection = new Dictionary<EScreens.Waiter, WaiterDisplay>();
    }

    #region Properties

    /// <summary>
    /// True if any cached waiter reports itself displayed; false when none has been created yet.
    /// </summary>
    public bool IsWaiterDisplayed
    {
        get
        {
            foreach (WaiterDisplay waiter in mWaiterCollection.Values)
            {
                if (waiter.IsDisplayed)
                {
                    return true;
                }
            }
            return false;
        }
    }
    #endregion

    public void DisplayWaiter(EScreens.Waiter aWaiterType)
    {
        // None is ignored for showing. The hide methods have no such check.
        if (aWaiterType == EScreens.Waiter.None)
        {
            return;
        }

        WaiterDisplay waiter = GetWaiterDisplayByType(aWaiterType);
        waiter.RequestShow();
    }

    #region HideWaiter

    /// <summary>
    /// Hiding a type that was never shown still creates and caches its display first.
    /// </summary>
    public void HideWaiter(EScreens.Waiter aWaiterType)
    {
        WaiterDisplay waiter = GetWaiterDisplayByType(aWaiterType);
        waiter.RequestHide();
    }

    public void HideWaiterForced(EScreens.Waiter aWaiterType)
    {
        WaiterDisplay waiter = GetWaiterDisplayByType(aWaiterType);
        waiter.RequestHideForced();
    }
    #endregion


    #region Utils
    private WaiterDisplay GetWaiterDisplayByType(EScreens.Waiter aWaiterType)
    {
        WaiterDisplay waiter;
        if (mWaiterCollection.ContainsKey(aWaiterType))
        {
            waiter = mWaiterCollection[aWaiterType];
        }
        else
        {
            // The RData is null when no config entry matches, and the display is still created and
            // cached with it.
            waiter = new WaiterDisplay(mTargetLayer, GetWaiterRData(aWaiterType));
            mWaiterCollection.Add(aWaiterType, waiter);
        }
        return waiter;
    }

    private RData GetWaiterRData(EScreens.Waiter aWaiterType)
    {
        return GetWaiterRData(aWaiterType.ToString());
    }

    private RData GetWaiterRData(String aWaiterName)
    {
        // Linear scan in list order; the first entry with a matching name wins.
        var count = ScreensDataList.DataList.Count;
        for (int i = 0; i < count; i++)
        {
            RData waiterData = ScreensDataList.DataList[i];
            if (waiterData.name == aWaiterName)
            {
                return waiterData;
            }
        }
        return null;
    }

    #endregion
}
