/*
 * Drives the options slide-in: it saves sound preferences when leaving, applies audio volumes when
 * toggles change, and handles the terms, about, support, credits, notification and language
 * buttons that the view wires to it. Two flags stop repeated taps. The general flag is set on
 * opening the terms URL and is cleared after a delay. The credits flag is set while the credits
 * slide-in is open and is cleared by that slide-in's close callback. The support mail link is
 * built by hand as a percent-encoded mailto URI carrying the player and device details.
 */
using UnityEngine;
using BelmeZa;
using com.garrarel.slingo.templates;

[RequireComponent(typeof(OptionsSlideInView))]
public class OptionsSlideInController : SlideInContentController
{
	/// <summary>
	/// Set by the terms-of-use handler and cleared by UnlockBlock after a delay. The
	/// customer-support handler reads it but does not set it.
	/// </summary>
	private bool mIsGeneralBlocked;
	/// <summary>
	/// True from the moment the credits slide-in is requested until its ScreenClosedCallback runs,
	/// so only one credits panel is opened at a time.
	/// </summary>
	private bool mIsCreditsBlocked;

	protected override void OnStart()
	{
		base.OnStart();
	}

	public override void ExecuteBackButton()
	{
		OnBackButtonClicked();
	}

	public void OnBackButtonClicked()
	{
		// Update user preferences
		OptionsSlideInView optionsView = mView as OptionsSlideInView;
		// Preferences are read from the view's toggle states at the moment of leaving, so they are
		// saved only on back, not on each toggle.
		LocalSaveManager.Instance.PreferencesData.UpdateValues(optionsView.IsSFXEnabled, optionsView.IsMusicEnabled);
		LocalSaveManager.Instance.PreferencesData.Save();

		TweenOut();
	}

	public void OnMusicToggled(bool aIsActive)
	{
		// Music is either fully on (1) or muted (0).
		AudioController.SetCategoryVolume(ESoundConfig.SoundCategory.Music.ToString(), aIsActive ? 1 : 0);
		AudioManager.Instance.PlaySound(ESoundId.GenericClick, 1, 0, 0);
	}

	public void OnSFXToggled(bool aIsActive)
	{
		AudioController.SetCategoryVolume(ESoundConfig.SoundCategory.SFX.ToString(), aIsActive ? 0.85f : 0);
		AudioController.SetCategoryVolume(ESoundConfig.SoundCategory.SFX.ToString(), aIsActive ? 1 : 0);
		AudioManager.Instance.PlaySound(ESoundId.GenericClick, 1, 0, 0);
	}

	public void OnNotificationsToggled(bool aIsActive)
	{
		AudioManager.Instance.PlaySound(ESoundId.GenericClick, 1, 0, 0);
	}

	public void OnNotificationsButtonClicked(GameObject aGameObject)
	{
		// Disables the button so the permission request is not triggered again from this panel.
		aGameObject.GetComponent<LabelButton>().IsEnabled = false;

		// Update Swrve Push Notification state
		SwrveComponent.Instance.Config.PushNotificationEnabled = true;
		
		// Ask for user's notifications permission
		MonoSingleton<NotificationModule>.Instance.AskForPushNotificationsPermission();
	}
	
	public void OnAboutButtonClicked(GameObject aGameObject)
	{
		MonoSingleton<PopupManager>.Instance.ShowPopup(EScreens.Popup.AboutPopupScreen, null);
	}

	public void OnTermsOfUseButtonClicked(GameObject aGameObject)
	{
		if (mIsGeneralBlocked)
		{
			return;
		}
		
		mIsGeneralBlocked = true;
		
		GameGeneralConfig gameConfig = allalor.common.patterns.Singleton<com.garrarel.snowstorm.template.TemplateManager>.Instance.GetFirstTemplate<GameGeneralConfig>();
		Application.OpenURL(gameConfig.termsOfUseUrl);
		
		// Clears the block through UnlockBlock after a delay of 1 in AppManager's units, so taps
		// during that window do not open the URL again.
		MonoSingleton<AppManager>.Instance.DelayCall(UnlockBlock, 1);
	}

	public void OnCustomerSupportButtonClicked(GameObject aGameObject)
	{
		if (mIsGeneralBlocked)
		{
			return;
		}

		
		string playerId =  MonoSingleton<AuthenticationModule>.Instance.UserDatabaseId.ToString();
		string facebookId = string.Empty;
		Facebook.Unity.AccessToken currToken = Facebook.Unity.AccessToken.CurrentAccessToken;
		if(currToken != null)
		{
			facebookId = currToken.UserId;
		}
		
		// The subject reads "...Customer Service (Id:<player>[:<facebook>])" and the body has one
		// line each for version, player id, optional Facebook id and device model, separated by
		// %0A. EscapeURL turns spaces into '+', which a mailto URI would show literally, so most
		// parts swap '+' for %20. Example: player id 42 with no Facebook token gives the subject
		// "...(Id:42)" and no Facebook line.
		System.Text.StringBuilder sb = new System.Text.StringBuilder("mailto:gamesupport@example.com");
		sb.Append("?subject=Slingo%20Blast%20Customer%20Service%20(Id%3A" + WWW.EscapeURL(playerId).Replace("+", "%20"));
		if(!string.IsNullOrEmpty(facebookId))
		{
			sb.Append("%3A" + WWW.EscapeURL(facebookId));
		}
		sb.Append(")");
		sb.Append("&body=");
		sb.Append("Version%3A%20" + WWW.EscapeURL(MonoSingleton<AppManager>.Instance.m_GameVersion).Replace("+", "%20"));
		sb.Append("%0A");
		sb.Append("Player%20ID%3A%20" + WWW.EscapeURL(playerId).Replace("+", "%20"));
		if(!string.IsNullOrEmpty(facebookId))
		{
			sb.Append("%0A");
			sb.Append("Facebook%20ID%3A%20" + WWW.EscapeURL(facebookId).Replace("+", "%20"));
		}
		sb.Append("%0A");
		sb.Append("Make%2FModel%20of%20Device%3A%20" + WWW.EscapeURL(SystemInfo.deviceModel).Replace("+", "%20"));
		sb.Append("%0A");
		sb.Append("Please%20Do%20Not%20Delete");
		BelmeZa.Debug.Log(sb);
		Application.OpenURL(sb.ToString());
		
		
		// Logs a support-email analytics event with "-" as the email and the current match id.
		string email = "-";
		var data = VELNOROHandler.GetSharedExtensionData();
		data.Add("email", email);
		data.Add("round_id", MatchLauncher.CurrentMatchId);
		MonoSingleton<AdModule>.Instance.PellaNoBI.LogEvent(EGHBIEvent.SupportEmail, email, "-", "-", data);
	}

	public void OnCreditsButtonClicked(GameObject aGameObject)
	{
		if (mIsCreditsBlocked)
		{
			return;
		}
		
		mIsCreditsBlocked = true;

		CreditsSlideInData panData = new CreditsSlideInData();
		panData.ScreenClosedCallback = OnCreditClosed;
		// The credits slide-in is placed on the Popups layer. Its close callback resets
		// mIsCreditsBlocked.
		panData.TargetLayer = SlingoScreenManager.Instance.GetLayerByName(ELayers.Popups.ToString());
		MonoSingleton<SlideInManager>.Instance.ShowSlideIn(panData);
	}

	private void OnCreditClosed(BelmeZa.UIScreen aUIScreen)
	{
		mIsCreditsBlocked = false;
	}

	public void OnChangeLanguageButtonClicked(GameObject aGameObject)
	{
		ELanguage targetLanguage;
		// Flips between the two supported languages: English goes to French, and any other current
		// language goes to English.
		if(LocalizerManager.Instance.Language == ELanguageExtensions.ToShortCode(ELanguage.English))
		{
			targetLanguage = ELanguage.French;
		}
		else
		{
			targetLanguage = ELanguage.English;
		}

		MonoSingleton<ProfileModule>.Instance.ChangeUserLanguage(targetLanguage);
	}
	
	private void UnlockBlock()
	{
		mIsGeneralBlocked = false;
	}
}
