/*
 * Shows the options slide-in: music and sound toggles, a notifications row, link buttons and a
 * language switch. Every user action is forwarded to the paired OptionsSlideInController. On start
 * it builds the HUD with a back handler and loads the toggles from saved preferences. The
 * controller later reads the toggles back through the IsMusicEnabled and IsSFXEnabled properties
 * when saving. Events are subscribed and unsubscribed in matching pairs, and a language change
 * re-runs Localize so every label follows the active language.
 */
using UnityEngine;

[RequireComponent(typeof(OptionsSlideInController))]
public class OptionsSlideInView : SlideInContentView
{
	public UILabel m_MusicLabel;
	public UIToggle m_MusicToggle;
	
	public UILabel m_SoundsLabel;
	public UIToggle m_SoundsToggle;

	public UIWidget m_NotificationsWidget;
	public LabelButton m_NotificationsButton;
	
	public LabelButton m_TermsOfUseButton;
	public LabelButton m_AboutButton;
	public LabelButton m_CustomerSupportButton;
	public LabelButton m_CreditsButton;
	public LabelButton m_ChangeLanguageButton;

	protected override void Destroy()
	{
	}

	protected override void OnStart()
	{
		// The HUD back button goes to the controller's back handler, which saves the toggle states
		// before tweening out.
		InstantiateDefaultHUD(TypedController.OnBackButtonClicked, EOptionsStringId.GetString(EOptionsStringId.OPTIONS_TITLE));

		// The toggles start from the stored preferences, so leaving without any change saves the
		// same values back.
		m_MusicToggle.value = LocalSaveManager.Instance.PreferencesData.IsMusicEnabled;
		m_SoundsToggle.value = LocalSaveManager.Instance.PreferencesData.IsSFXEnabled;
		
		// The notifications row is hidden on every start, although its button handler is still
		// registered.
		m_NotificationsWidget.gameObject.SetActive(false);
	}

	public bool IsMusicEnabled {get {return m_MusicToggle.value;}}
	public bool IsSFXEnabled {get {return m_SoundsToggle.value;}}
	public bool IsNotificationsEnabled {get {return false;}}
	
	/// <summary>
	/// The cast gives null if the controller is not an OptionsSlideInController. The
	/// RequireComponent attributes on both classes keep the pair together on the same object.
	/// </summary>
	private OptionsSlideInController TypedController {get {return mController as OptionsSlideInController;}}
	
	// ------------------------------------------------------------------- Localization
	
	protected override void Localize()
	{
		m_MusicLabel.text = mLocalizer.GetString(EOptionsStringId.GetLocalizationId(EOptionsStringId.OPTIONS_MUSIC));
		m_SoundsLabel.text = mLocalizer.GetString(EOptionsStringId.GetLocalizationId(EOptionsStringId.OPTIONS_SFX));
		m_NotificationsButton.Label.text = mLocalizer.GetString(EOptionsStringId.GetLocalizationId(EOptionsStringId.OPTIONS_NOTIFICATIONS));
		m_TermsOfUseButton.Label.text = mLocalizer.GetString(EOptionsStringId.GetLocalizationId(EOptionsStringId.OPTIONS_BUTTON_TERMS_OF_USE));
		m_AboutButton.Label.text = mLocalizer.GetString(EOptionsStringId.GetLocalizationId(EOptionsStringId.OPTIONS_BUTTON_ABOUT));
		m_CustomerSupportButton.Label.text = mLocalizer.GetString(EOptionsStringId.GetLocalizationId(EOptionsStringId.OPTIONS_BUTTON_CUSTOMER_SUPPORT));
		m_CreditsButton.Label.text = mLocalizer.GetString(EOptionsStringId.GetLocalizationId(EOptionsStringId.OPTIONS_BUTTON_CREDITS));
		
		// The button is labelled with the language it will switch to, which matches the
		// controller's English/French flip. Each literal is written in its own language, so it is
		// not localized.
		if(LocalizerManager.Instance.Language == ELanguageExtensions.ToShortCode(ELanguage.English))
		{
			m_ChangeLanguageButton.Label.text = "Français";
		}
		else
		{
			m_ChangeLanguageButton.Label.text = "English";
		}
	}
	
	/// <summary>
	/// Called when LocalizerManager reports a language change, so the labels and the switch button
	/// text are refreshed right away.
	/// </summary>
	protected override void OnActiveLanguageChanged()
	{
		Localize();
	}
	
	// ------------------------------------------------------------------- Events
	
	protected override void RegisterEvents()
	{
		// Every subscription here has a matching removal in UnregisterEvents. New buttons need to
		// be added to both methods, or handlers will outlive the view.
		LocalizerManager.Instance.OnActiveLanguageChanged += OnActiveLanguageChanged;
		
		// The toggle callbacks take no arguments, so the private wrappers below read each toggle's
		// current value and pass it to the controller.
		EventDelegate.Add(m_MusicToggle.onChange, OnMusicToggled);
		EventDelegate.Add(m_SoundsToggle.onChange, OnSFXToggled);
		
		UIEventListener.Get(m_NotificationsButton.gameObject).onClick += TypedController.OnNotificationsButtonClicked;
		UIEventListener.Get(m_TermsOfUseButton.gameObject).onClick += TypedController.OnTermsOfUseButtonClicked;
		UIEventListener.Get(m_AboutButton.gameObject).onClick += TypedController.OnAboutButtonClicked;
		UIEventListener.Get(m_CustomerSupportButton.gameObject).onClick += TypedController.OnCustomerSupportButtonClicked;
		UIEventListener.Get(m_CreditsButton.gameObject).onClick += TypedController.OnCreditsButtonClicked;
		UIEventListener.Get(m_ChangeLanguageButton.gameObject).onClick += TypedController.OnChangeLanguageButtonClicked;
	}

	protected override void UnregisterEvents()
	{
		LocalizerManager.Instance.OnActiveLanguageChanged -= OnActiveLanguageChanged;
		
		EventDelegate.Remove(m_MusicToggle.onChange, OnMusicToggled);
		EventDelegate.Remove(m_SoundsToggle.onChange, OnSFXToggled);
		
		UIEventListener.Get(m_NotificationsButton.gameObject).onClick -= TypedController.OnNotificationsButtonClicked;
		UIEventListener.Get(m_TermsOfUseButton.gameObject).onClick -= TypedController.OnTermsOfUseButtonClicked;
		UIEventListener.Get(m_AboutButton.gameObject).onClick -= TypedController.OnAboutButtonClicked;
		UIEventListener.Get(m_CustomerSupportButton.gameObject).onClick -= TypedController.OnCustomerSupportButtonClicked;
		UIEventListener.Get(m_CreditsButton.gameObject).onClick -= TypedController.OnCreditsButtonClicked;
		UIEventListener.Get(m_ChangeLanguageButton.gameObject).onClick -= TypedController.OnChangeLanguageButtonClicked;
	}

	private void OnMusicToggled()
	{
		TypedController.OnMusicToggled(m_MusicToggle.value);
	}
	
	private void OnSFXToggled()
	{
		TypedController.OnSFXToggled(m_SoundsToggle.value);
	}
}
