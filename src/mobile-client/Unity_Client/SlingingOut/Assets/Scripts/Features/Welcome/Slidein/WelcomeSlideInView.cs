/*
 * Forwards the welcome slide-in's tutorial and exit clicks, and the back button of the default
 * HUD, to the WelcomeSlideInController that RequireComponent keeps on the same object.
 */
using UnityEngine;

[RequireComponent(typeof(WelcomeSlideInController))]
public class WelcomeSlideInView : SlideInContentView
{
    public LabelButton      m_ShowTutorialButton;
    public LabelButton      m_ExitButton;

    #region MEMBER PROPERTIES

    /// <summary>
    /// The base class's controller, cast with as, so it is null when that controller is not a
    /// WelcomeSlideInController.
    /// </summary>
    private WelcomeSlideInController TypedController
    {
        get { return mController as WelcomeSlideInController; }
    }

    #endregion

    #region COMMON INHERITANCE

    protected override void OnStart()
    {
        InstantiateDefaultHUD(TypedController.OnBackButtonClicked);
    }

    protected override void RegisterEvents()
    {
        UIEventListener.Get(m_ShowTutorialButton.gameObject).onClick  += TypedController.OnShowTutorialButtonClicked;
        UIEventListener.Get(m_ExitButton.gameObject).onClick          += TypedController.OnExitButtonClicked;
    }

    protected override void UnregisterEvents()
    {
        // Unsubscribing matches delegates by target and method, so these lines remove exactly the
        // handlers that RegisterEvents added.
        UIEventListener.Get(m_ShowTutorialButton.gameObject).onClick  -= TypedController.OnShowTutorialButtonClicked;
        UIEventListener.Get(m_ExitButton.gameObject).onClick          -= TypedController.OnExitButtonClicked;
    }
    #endregion
}
