using System;
using BelmeZa;
using UnityEngine;

/// <summary>
/// Holds at most one HUD screen on the HUD layer and also hands out pooled default HUDs for
/// individual views.
/// </summary>
public class HUDManager : MonoSingleton<HUDManager>
{
    #region Attributes
    public RDataWithLayerListConfig m_ScreensDataList;
    public RData m_DefaultHUDRData;
    private ScreenManager.Layer mMainHUDLayer = null;
    private EScreens.HUD mActiveHudType = EScreens.HUD.None;
    private BaseController mActiveHudScreen = null;
    #endregion
    #region Events
    public event Action<GameObject> OnContextualButtonClicked;
    #endregion

    /// <summary>
    /// Destroy.
    /// </summary>
    protected override void OnDestroy()
    {
        m_ScreensDataList = null;
        m_DefaultHUDRData = null;
        mMainHUDLayer = null;
        mActiveHudScreen = null;

        base.OnDestroy();
    }
    /// <summary>
    /// Init.
    /// </summary>
    protected override void Init()
    {
        // Layer found by enum name, so ELayers.HUD must match a layer name in the screen manager.
        mMainHUDLayer = SlingoScreenManager.Instance.GetLayerByName(ELayers.HUD.ToString());
        // The default HUD prefab is registered in the generic pool here, and InstantiateDefaultHUD
        // draws from it.
        SlingoPoolManager.Instance.GenericPool.AddPool(m_DefaultHUDRData, 1, EPoolType.DefaultPool.PoolOption);
        // OnPoolLoaded does nothing, so no code here waits for the load to finish.
        SlingoPoolManager.Instance.GenericPool.Load(OnPoolLoaded);
    }
    /// <summary>
    /// Called when poolis loaded.
    /// </summary>
    /// <param name="aPoolGroup">Pool group pointer</param>
    private void OnPoolLoaded(PoolGroup aPoolGroup)
    {

    }
    /// <summary>
    /// Gets the type of the current HUD.
    /// </summary>
    public EScreens.HUD CurrentHUDType
    {
        get { return mActiveHudType; }
    }

    /// <summary>
    /// Gets the current HUD screen.
    /// </summary>
    public BaseController CurrentHUDScreen
    {
        get { return mActiveHudScreen; }
    }

    /// <summary>
    /// Displays the HUD screen of the specified HUD type.
    /// </summary>
    /// <param name="aHUDType">The HUD type</param>
    public void DisplayHUD(EScreens.HUD aHUDType)
    {
        // Same type again does nothing. None only removes the active HUD.
        if (mActiveHudType != aHUDType)
        {
            RemoveActiveHUD();
            if (aHUDType != EScreens.HUD.None)
            {
                //instantiate and register new HUD
                RDataWithLayer lData = GetData(aHUDType);
                // The screen reference is set later in OnHUDLoaded, so CurrentHUDScreen stays null
                // until loading completes.
                SlingoScreenManager.Instance.ShowScreen(lData.RData, OnHUDLoaded, mMainHUDLayer);
            }
            mActiveHudType = aHUDType;
        }
    }
    /// <summary>
    /// Removes the HUDS.
    /// </summary>
    public void RemoveHUDS()
    {
        RemoveActiveHUD();
    }

    public void RaiseContextualButtonClicked(GameObject aGameObject)
    {
        if (OnContextualButtonClicked != null)
        {
            OnContextualButtonClicked(aGameObject);
        }
    }
    public GameObject InstantiateDefaultHUD(UIWidget aTargetWidget, HUDOptions aOptions)
    {
        // Parented under the target widget's transform. The prefab must carry a
        // TopNavigationController.
        GameObject lHud = SlingoPoolManager.Instance.GenericPool.GetInstance(m_DefaultHUDRData, aTargetWidget.transform);
        TopNavigationController lHudController = lHud.GetComponent<TopNavigationController>();
        lHudController.AttachToWidget(aTargetWidget, aOptions);
        return lHud;
    }

    public void RemoveDefaultHUD(GameObject aGameObject)
    {
        // Pass the object returned by InstantiateDefaultHUD so it goes back under the same RData
        // entry.
        SlingoPoolManager.Instance.GenericPool.ReleaseInstance(m_DefaultHUDRData, aGameObject);
    }

    /// <summary>
    /// Removes the active HUD
    /// </summary>
    private void RemoveActiveHUD()
    {
        if (mActiveHudType != EScreens.HUD.None)
        {

            // mActiveHudScreen may still be null here if OnHUDLoaded has not run.
            SlingoScreenManager.Instance.HideScreen(mActiveHudScreen);

        }
        //reset
        mActiveHudType = EScreens.HUD.None;
        mActiveHudScreen = null;
    }
    /// <summary>
    /// Called when the screen final is loaded.
    /// </summary>
    /// <param name="aUIScreen">Screen final</param>
    private void OnHUDLoaded(UIScreen aUIScreen)
    {
        // Null when the loaded screen is not a BaseController.
        mActiveHudScreen = aUIScreen as BaseController;
    }
    /// <summary>
    /// Gets the data.
    /// </summary>
    /// <returns>The data.</returns>
    /// <param name="aHUDType">the HUD type.</param>
    public RDataWithLayer GetData(EScreens.HUD aHUDType)
    {
        // Matched by enum name, so every HUD type needs a config entry with that exact name.
        return m_ScreensDataList.GetRDataWithName(aHUDType.ToString());
    }
}
