using System;
using BelmeZa;
using UnityEngine;

/// <summary>
/// Keeps at most one background screen on the background layer, identified by its
/// EScreens.Background type.
/// </summary>
public class BackgroundManager : MonoSingleton<BackgroundManager>
{
    #region Attributes
	public RDataWithLayerListConfig m_ScreensDataList;
    private ScreenManager.Layer mMainBackgroundLayer = null;
    private EScreens.Background mActiveBackgroundType = EScreens.Background.None;
    private BaseController mActiveBackgroundScreen = null;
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
        mMainBackgroundLayer = null;
        mActiveBackgroundScreen = null;

        base.OnDestroy();
    }
    /// <summary>
    /// Init.
    /// </summary>
    protected override void Init()
    {
        // The layer is found by enum name, so ELayers.Background must match a layer name in the
        // screen manager.
        mMainBackgroundLayer = SlingoScreenManager.Instance.GetLayerByName(ELayers.Background.ToString());
    }
    /// <summary>
    /// Gets the type of the current background.
    /// </summary>
    public EScreens.Background CurrentBackgroundType
    {
        get { return mActiveBackgroundType; }
    }
    /// <summary>
    /// Gets the current background screen.
    /// </summary>
    public BaseController CurrentBackgroundScreen
    {
        get { return mActiveBackgroundScreen; }
    }

    /// <summary>
    /// Displays the background screen of the specified background type.
    /// </summary>
    /// <param name="aBackgroundType">The background type</param>
    public void DisplayBackground(EScreens.Background aBackgroundType)
    {
        // Requesting the current type again does nothing. Passing None only removes the active
        // background.
        if(mActiveBackgroundType != aBackgroundType)
        {
            RemoveActiveBackground();
            if(aBackgroundType != EScreens.Background.None)
            {
                //instantiate and register new background
                RDataWithLayer lData = GetData(aBackgroundType);
                // The screen arrives through OnBackgroundLoaded. Until then the type is already
                // set while CurrentBackgroundScreen is still null.
                SlingoScreenManager.Instance.ShowScreen(lData.RData, OnBackgroundLoaded, mMainBackgroundLayer);
            }
            mActiveBackgroundType = aBackgroundType;
        }
    }
    /// <summary>
    /// Removes the backgrounds.
    /// </summary>
    public void RemoveBackgrounds()
    {
        RemoveActiveBackground();
    }

    /// <summary>
    /// Forwards contextual button clicks to whoever subscribed.
    /// </summary>
    public void RaiseContextualButtonClicked(GameObject aGameObject)
    {
        if(OnContextualButtonClicked != null)
        {
            OnContextualButtonClicked(aGameObject);
        }
    }

    /// <summary>
    /// Removes the active background.
    /// </summary>
    private void RemoveActiveBackground()
    {
        // The screen reference here may still be null if OnBackgroundLoaded has not run yet.
        if (mActiveBackgroundType != EScreens.Background.None)
        {
           
            SlingoScreenManager.Instance.HideScreen(mActiveBackgroundScreen);

        }
        //reset
        mActiveBackgroundType = EScreens.Background.None;
        mActiveBackgroundScreen = null;
    }
    /// <summary>
    /// Called when the screen final is loaded.
    /// </summary>
    /// <param name="aUIScreen">Screen final</param>
    private void OnBackgroundLoaded(UIScreen aUIScreen)
    {
        // Null when the loaded screen is not a BaseController.
        mActiveBackgroundScreen = aUIScreen as BaseController;
    }
	/// <summary>
	/// Gets the data.
	/// </summary>
	/// <returns>The data.</returns>
	/// <param name="aBackgroundType">A background type.</param>
	public RDataWithLayer GetData(EScreens.Background aBackgroundType)
	{
		// Entries are matched by enum name, so each background type needs a config entry with that
		// exact name.
		return m_ScreensDataList.GetRDataWithName(aBackgroundType.ToString());
	}
}
