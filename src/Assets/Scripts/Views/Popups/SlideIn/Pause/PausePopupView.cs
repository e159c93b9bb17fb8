/*
 * Pause popup view: sets the title and four button captions from localized strings, refreshes them
 * whenever the active language changes, and forwards each button click to the matching
 * PausePopupController handler. Handlers are attached in RegisterEvents and detached in
 * UnregisterEvents with the same controller methods, and the dimmed background uses half opacity.
 */
using UnityEngine;

[RequireComponent(typeof(PausePopupController))]
public class PausePopupView : PopupSlideView
{
    #region UI members
    public UILabel m_TitleLabel;
    public LabelButton m_HowToPlayButton;
    public LabelButton m_SettingsButton;
    public LabelButton m_QuitButton;
    public LabelButton m_ResumeButton;
    #endregion

    #region BasePopupView override
    protected override void Destroy()
    {
    }

    /// <summary>
    /// As-cast to the concrete controller; null if a different controller is attached.
    /// </summary>
    private PausePopupController TypedController
    {
        get { return mController as PausePopupController; }
    }

    protected override void Localize()
    {
        m_TitleLabel.text = EPauseStringId.GetString(EPauseStringId.PAUSE_TITLE_PAUSE);
        m_HowToPlayButton.Label.text = EPauseStringId.GetString(EPauseStringId.PAUSE_BTN_HOWTO);
        m_SettingsButton.Label.text = EPauseStringId.GetString(EPauseStringId.PAUSE_BTN_OPTIONS);
        m_QuitButton.Label.text = EPauseStringId.GetString(EPauseStringId.PAUSE_BTN_QUIT);
        m_ResumeButton.Label.text = EPauseStringId.GetString(EPauseStringId.PAUSE_BTN_RESUME);
    }
    /// <summary>
    /// Re-applies every caption so a language switch while the popup is open takes effect at once.
    /// </summary>
    protected override void OnActiveLanguageChanged()
    {
        Localize();
    }
    #endregion

    #region PopupSlideView override
    protected override void RegisterEvents()
    {
        UIEventListener.Get(m_HowToPlayButton.gameObject).onClick += TypedController.OnHowToPlayButtonClicked;
        UIEventListener.Get(m_SettingsButton.gameObject).onClick += TypedController.OnSettingsButtonClicked;
        UIEventListener.Get(m_QuitButton.gameObject).onClick += TypedController.OnQuitButtonClicked;
        UIEventListener.Get(m_ResumeButton.gameObject).onClick += TypedController.OnResumeButtonClicked;
    }

    /// <summary>
    /// Removal matches the added handlers because delegates built from the same target and method
    /// compare equal.
    /// </summary>
    protected override void UnregisterEvents()
    {
        UIEventListener.Get(m_HowToPlayButton.gameObject).onClick -= TypedController.OnHowToPlayButtonClicked;
        UIEventListener.Get(m_SettingsButton.gameObject).onClick -= TypedController.OnSettingsButtonClicked;
        UIEventListener.Get(m_QuitButton.gameObject).onClick -= TypedController.OnQuitButtonClicked;
        UIEventListener.Get(m_ResumeButton.gameObject).onClick -= TypedController.OnResumeButtonClicked;
    }

    /// <summary>
    /// The background fades to half opacity during the slide-in, the same value as the base
    /// default.
    /// </summary>
    protected override float BackgroundAlpha
    {
        get { return 0.5f; }
    }
    #endregion
}
