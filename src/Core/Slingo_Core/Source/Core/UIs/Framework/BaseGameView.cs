using System.Collections;

using BelmeZa;
using UnityEngine;

/// <summary>
/// Base game view.
/// </summary>
public abstract class BaseGameView : BaseView
{
    /// <summary>
    /// Parent and attach target for the default HUD. It must be assigned before any
    /// InstantiateDefaultHUD call.
    /// </summary>
    public UIWidget m_HUDContainerWidget;
    protected GameObject mHudGameObject;

    /// <summary>
    /// Destroy function.
    /// </summary>
    protected override void Destroy()
    {
        // Skip the release when no HUD was made or HUDManager is no longer instantiated, so
        // Instance is not read after the manager is gone.
        if (mHudGameObject != null && MonoSingleton<HUDManager>.IsInstantiated)
        {
            HUDManager.Instance.RemoveDefaultHUD(mHudGameObject);
        }
    }

    /// <summary>
    /// Instantiates the default HUD.
    /// </summary>
    /// <param name="aContextualButtonCallback">Contextual button callback.</param>
    protected void InstantiateDefaultHUD(System.Action aContextualButtonCallback)
    {
        // Defaults to an empty title with a back button as the contextual button.
        InstantiateDefaultHUD(aContextualButtonCallback, string.Empty);
    }
    /// <summary>
    /// Instantiates the default HUD.
    /// </summary>
    /// <param name="aContextualButtonCallback">The callback for the contextual button in the HUD button.</param>
    /// <param name="aTitleToDisplay">The screen title to display in the HUD, if HUDOptions.EContextualButtonType.Title is empty then aTitleToDisplay will be empty.</param>
    protected void InstantiateDefaultHUD(System.Action aContextualButtonCallback, string aTitleToDisplay)
    {
        HUDOptions lHUDOptions = new HUDOptions(aContextualButtonCallback, aTitleToDisplay, HUDOptions.EContextualButtonType.BackButton);
        // Each call replaces mHudGameObject, and only the last HUD created is released in Destroy.
        mHudGameObject = HUDManager.Instance.InstantiateDefaultHUD(m_HUDContainerWidget, lHUDOptions);
    }
    /// <summary>
    /// Instantiates the default HUD.
    /// </summary>
    /// <param name="aHUDOptions">The HUD options.</param>
    protected void InstantiateDefaultHUD(HUDOptions aHUDOptions)
    {
        mHudGameObject = HUDManager.Instance.InstantiateDefaultHUD(m_HUDContainerWidget, aHUDOptions);
    }

    /// <summary>
    /// The Top Navigation controller updates the Ringo Counter automatically. If that version is already displayed on another screen,
    /// there is no need for the screen to update it. To avoid readjusting Ringo multiples times, update can be supspended.
    /// </summary>
    public void SuppressRingoUpdates()
    {
        // Needs a HUD from InstantiateDefaultHUD, and that HUD must carry a
        // TopNavigationController.
        mHudGameObject.GetComponent<TopNavigationController>().SuppressRingoUpdates();
    }
    /// <summary>
    /// In a sticky screen situation, the Ringo Counter can be unsuppressed.
    /// </summary>
    /// <param name="tween">Determines whether or not to Tween Ringo to its new position or snap it immediately.</param>
    public void UnsuppressRingoUpdates(bool tween = true)
    {
        mHudGameObject.GetComponent<TopNavigationController>().UnsuppressRingoUpdates(tween);
    }
    /// <summary>
    /// In a sticky screen situation, the Ringo Counter can be unsuppressed.
    /// </summary>
    /// <param name="tween">Determines whether or not to Tween Ringo to its new position or snap it immediately.</param>
    public IEnumerator UnsuppressRingoUpdates(bool tween, float delay)
    {
        // Run with StartCoroutine. The delay is in scaled game time, as WaitForSeconds uses.
        yield return new WaitForSeconds(delay);
        UnsuppressRingoUpdates(tween);
        yield return null;
    }
}
