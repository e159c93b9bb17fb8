/*
 * Drives the match-settings screen. It shows both players' profiles and animates the three
 * modifier reels. It lays out the spin, respin, play and purchase buttons from the model, and it
 * keeps at most one tooltip open. OnModelInitialized stores the model and hooks each reel, so it
 * has to run before the other handlers, which all read mModel. OnModelReady then fills the screen,
 * and OnModelUpdated plus the inventory currency and power-up events refresh it. Button clicks,
 * reel taps and the tooltip blocker are routed to MatchSettingsController, and each reel's
 * completion is re-raised through OnReelSpinAnimationComplete.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(MatchSettingsController))]
public class MatchSettingsView : BaseGameView {

	/// <summary>
	/// With both delays at 0.75 s, the reels settle 0.75 s, 1.5 s and 2.25 s after
	/// DisplaySpinAnimation starts them.
	/// </summary>
	private const float DELAY_BEFORE_FIRST_REEL_SLOWDOWN = 0.75f;
	private const float INTERVAL_BETWEEN_REEL_SLOWDOWNS = 0.75f;

	public UILabel m_PlayerNameLabel;
	public UILabel m_VersusTitleLabel;
	public UILabel m_OpponentNameLabel;
	
	public ProfileIcon m_PlayerProfile;
	public OpponentProfileIcon m_OpponentProfile;
	
	/// <summary>
	/// Order matters: RegisterEvents wires index 0 to the match modifier, 1 to the bonus and 2 to
	/// the malus. That method and the spin coroutine both need at least three entries.
	/// </summary>
	public List<MatchSettingsReel> m_MatchSettingsReelList;
	public MatchSettingsTooltip m_MatchTooltip;
	public MatchSettingsTooltip m_BonusTooltip;
	public MatchSettingsTooltip m_MalusTooltip;
	public GameObject m_TooltipBlocker;
	
	public LabelButton m_SpinButton;			// used for challenge creation
	public LabelButton m_SpinRingosButton;			// used for challenge creation
	
	public UILabel m_RetryCostLabel;			// used for challenge creation
	
	public List<Transform> m_LockedPowerUpList;		// used for challenge creation
	/// <summary>
	/// RegisterEvents reads four entries by fixed index. UpdatePowerUpQuantity maps index i to a
	/// power-up enum value, and m_LockedPowerUpList and both pellet lists are indexed in step with
	/// this list, so each needs at least as many entries.
	/// </summary>
	public List<LabelButton> m_PowerUpButtonList;		// used for challenge creation
	public List<UISprite> m_PowerUpPellet;		// used for challenge creation
	public List<UISprite> m_PowerUpPelletEmpty;		// used for challenge creation

	public LabelButton m_PlayFreeButton;			// used for challenge accepting
	public UISprite m_PlayFreeButtonIconEnable;
	public UISprite m_PlayFreeButtonIconDisable;
	public LabelButton m_PurchaseButton;			// used for challenge accepting
	public UISprite m_PurchaseButtonIconEnable;
	public UISprite m_PurchaseButtonIconDisable;
	public Animator m_PlayButtonAnimations;

public UILabel m_RingoCostLabel;
	private MatchSettingsModel mModel;
	/// <summary>
	/// Holds the tooltip now shown, or null; ShowTooltip and HideCurrentTooltip keep at most one
	/// tooltip current.
	/// </summary>
	private MatchSettingsTooltip mCurrentTooltip;
	/// <summary>
	/// Set from outside through SetScreenState; UpdateButtons reads it to tell FIRST_PLAY from
	/// DEFAULT when laying out the respin buttons.
	/// </summary>
	private EMatchSettingsScreenState mScreenState;
	/// <summary>
	/// True only for the span of the UpdateButtons call made from OnCurrencyAmountChanged.
	/// </summary>
	private bool mCurrencyChanged;
	
	/// <summary>
	/// Raised with the index the reel was given in OnModelInitialized whenever that reel reports
	/// its animation done.
	/// </summary>
	public event Action<int> OnReelSpinAnimationComplete;

	/// <summary>
	/// Unhooks the reel callbacks added in OnModelInitialized before the lists are cleared, because
	/// the loop needs the list entries to reach each reel.
	/// </summary>
	protected override void Destroy () {
		m_RingoCostLabel = null;
		
		for (int i = 0, length = m_MatchSettingsReelList.Count; i < length; i++)
		{
			m_MatchSettingsReelList[i].OnReelAnimationComplete -= OnHandleReelSpinAnimationComplete;
		}
		
		m_MatchSettingsReelList.Clear();
		m_PowerUpButtonList.Clear();
		m_PowerUpPellet.Clear();
		m_PowerUpPelletEmpty.Clear();
	}

	/// <summary>
	/// Yields null when mController is not a MatchSettingsController, so every controller call
	/// below depends on that type.
	/// </summary>
	private MatchSettingsController TypedController {
		get {
			return mController as MatchSettingsController;
		}
	}

	protected override void Localize() {
		m_VersusTitleLabel.text = EMatchsettingsStringId.GetString(EMatchsettingsStringId.MATCHSETTINGS_LABEL_VS);
		m_PlayFreeButton.Label.text = EMatchsettingsStringId.GetString(EMatchsettingsStringId.MATCHSETTINGS_BUTTON_PLAY);
		m_PurchaseButton.Label.text = EMatchsettingsStringId.GetString(EMatchsettingsStringId.MATCHSETTINGS_BUTTON_PLAY);
		m_SpinButton.Label.text = EMatchsettingsStringId.GetString(EMatchsettingsStringId.MATCHSETTINGS_BUTTON_SPIN);
		m_SpinRingosButton.Label.text = EMatchsettingsStringId.GetString(EMatchsettingsStringId.MATCHSETTINGS_BUTTON_RESPIN);
	}

	/// <summary>
	/// All three tooltips start with their objects inactive; ShowTooltip brings up one at a time.
	/// </summary>
	protected override void OnAwake() {
		m_MatchTooltip.gameObject.SetActive(false);
		m_BonusTooltip.gameObject.SetActive(false);
		m_MalusTooltip.gameObject.SetActive(false);
	}

	/// <summary>
	/// During first play each power-up button is swapped for its locked placeholder and no counts
	/// are read. The cost label is set from the model, so mModel must already be assigned.
	/// </summary>
	protected override void OnStart () {
		InstantiateDefaultHUD(TypedController.OnBackButtonClicked);

		bool isInFirstPlay = BelmeZa.MonoSingleton<ProfileModule>.Instance.UserProfile.IsInFirstPlay;
		
		for (int i = 0, length = m_PowerUpButtonList.Count; i < length; i++)
		{
			m_PowerUpButtonList[i].gameObject.SetActive(!isInFirstPlay);
			m_LockedPowerUpList[i].gameObject.SetActive(isInFirstPlay);			
		}
		
		if (!isInFirstPlay)
		{
			UpdatePowerUpQuantity();
		}
		
		UpdateChallengeCost(mModel.ChallengeCost);
	}

	/// <summary>
	/// Stores the model for every later handler and gives each reel its list index plus the model's
	/// shared reel data. The reel passes that index back to OnHandleReelSpinAnimationComplete.
	/// </summary>
	public override void OnModelInitialized (BaseModel aModel) {
		mModel = aModel as MatchSettingsModel;
		
		for (int i = 0, length = m_MatchSettingsReelList.Count; i < length; i++)
		{
			MatchSettingsReel currentReel = m_MatchSettingsReelList[i];
			currentReel.OnReelAnimationComplete += OnHandleReelSpinAnimationComplete;
			currentReel.Initialize(i, mModel.ReelsSharedData);
		}
	}

	public override void OnModelReady(BaseModel aModel) {
		UpdateButtons();
		UpdateUserInformation();
		UpdateOpponentInformation();

		// UpdateButtons just above may have shown the respin button, so this line hides it again
		// for the initial layout.
		m_SpinRingosButton.gameObject.SetActive(false);

		// User-created challenges wait for a spin. Otherwise the spin button is hidden and the
		// reels jump straight to the modifiers already in the model.
		if (mModel.IsChallengeCreatedByUser) {
			TypedController.OnSpinButtonReadyForTutorial();
		} else if (!mModel.IsChallengeCreatedByUser) {
			m_SpinButton.gameObject.SetActive(false);
			DisplayPredeterminedMatchModifiers();
		}
	}
	
	public override void OnModelUpdated (BaseModel aModel) {
		UpdateButtons();
	}

	private void UpdateUserInformation() {
		m_PlayerNameLabel.text = mModel.Username;

		// A Facebook login supplies the player object. Otherwise the profile is built from
		// database id, level, name and experience quantity.
		if (BelmeZa.MonoSingleton<FacebookModule>.Instance.IsLoggedAsFacebookUser)
		{
			FacebookPlayer player = BelmeZa.MonoSingleton<FacebookModule>.Instance.User;
			m_PlayerProfile.SetData(player, mModel.UserLevel, false);
		}
		else
		{
			m_PlayerProfile.SetData(
				BelmeZa.MonoSingleton<AuthenticationModule>.Instance.UserDatabaseId,
				mModel.UserLevel,
				BelmeZa.MonoSingleton<ProfileModule>.Instance.UserName,
				BelmeZa.MonoSingleton<InventoryModule>.Instance.UserExperience.Quantity,
				false);
		}
	}
	
	private void UpdateOpponentInformation() {
		m_OpponentNameLabel.text = mModel.OpponentUsername;
		
		// Opponents with a Facebook id get a cached Facebook player. Others are shown from level
		// and opponent data only.
		if (!string.IsNullOrEmpty(mModel.OpponentFacebookId))
		{
			FacebookPlayer player = BelmeZa.MonoSingleton<FacebookModule>.Instance.CacheFacebookPlayer(mModel.OpponentFacebookId, mModel.OpponentUsername, string.Empty);

			// If no uniqueId, use the one from the challenge data.  We need this to track
			// the outgoing/incoming player.  Can happen if user deletes their app, which
			// triggers uniqueId change.
			if (player.UniqueId <= 0) {
				player.UniqueId = mModel.OpponentUniqueId;
			}
			
			m_OpponentProfile.SetData(player, mModel.OpponentLevel, mModel.Opponent);
		}
		else
		{
			m_OpponentProfile.SetData(mModel.OpponentLevel, mModel.Opponent, 0);
		}
	}

	private void OnCurrencyAmountChanged() {
		mCurrencyChanged = true;
		UpdateButtons();
		mCurrencyChanged = false;
	}

	public void SetScreenState(EMatchSettingsScreenState state) {
		mScreenState = state;
	}
	
	public void UpdatePowerUpQuantity()
	{
		for (int i = 0, length = m_PowerUpButtonList.Count; i < length; i++)
		{                
			// Button index i maps to power-up enum value i + 2, so button 0 reads value 2 and
			// button 3 reads value 5.
			EPowerUpType powerUpType = (EPowerUpType)(Byte)(i + 2);
			int quantity = BelmeZa.MonoSingleton<InventoryModule>.Instance.PowerUps.GetPowerUpQuantity(powerUpType);

			// A positive count shows the filled pellet and the number. Zero or less swaps to the
			// empty pellet and leaves the label text as it was.
			if (quantity > 0)
			{
				m_PowerUpButtonList[i].Label.text = GetFormattedPowerUpQuantity(quantity);
				m_PowerUpPellet[i].enabled = true;
				m_PowerUpPelletEmpty[i].enabled = false;
			}
			else
			{
				m_PowerUpPellet[i].enabled = false;
				m_PowerUpPelletEmpty[i].enabled = true;
			}
		}
	}
	
	public void UpdateChallengeCost(int aCost)
	{
		// A cost of 0 or below hides the label; for example, 0 shows nothing while 150 shows
		// "150".
		if (aCost > 0)
		{
			m_RingoCostLabel.enabled = true;
			m_RingoCostLabel.text = GetFormattedChallengeCost(aCost);
		}
		else
		{
			m_RingoCostLabel.enabled = false;
		}
	}
	
	/// <summary>
	/// Every reel starts spinning at once; the coroutine then stops them one at a time on their
	/// model results.
	/// </summary>
	public void DisplaySpinAnimation() {
		for (int i = 0, length = m_MatchSettingsReelList.Count; i < length; i++)
		{
			MatchSettingsReel currentReel = m_MatchSettingsReelList[i];
			currentReel.PlaySpinAnimation();
		}
		
		StartCoroutine(SpinReelsCoroutine());
	}
	
	/// <summary>
	/// Stops reels 0, 1 and 2 in that order after fixed waits; any reel past index 2 is not stopped
	/// here.
	/// </summary>
	private IEnumerator SpinReelsCoroutine()
	{
		yield return new WaitForSeconds(DELAY_BEFORE_FIRST_REEL_SLOWDOWN);
		DisplayMatchModifierAtIndex(0);
		
		yield return new WaitForSeconds(INTERVAL_BETWEEN_REEL_SLOWDOWNS);
		DisplayMatchModifierAtIndex(1);
		
		yield return new WaitForSeconds(INTERVAL_BETWEEN_REEL_SLOWDOWNS);
		DisplayMatchModifierAtIndex(2);
	}
	
	private void OnHandleReelSpinAnimationComplete(int aReelIndex) {
		RaiseReelAnimationComplete(aReelIndex);
	}
	
	public void ShowMatchModifierTooltip(string aHeaderText, string aDescriptionText) {
		ShowTooltip(m_MatchTooltip, aHeaderText, aDescriptionText);
	}
	
	public void ShowBonusTooltip(string aHeaderText, string aDescriptionText) {
		ShowTooltip(m_BonusTooltip, aHeaderText, aDescriptionText);
	}
	
	public void ShowMalusTooltip(string aHeaderText, string aDescriptionText) {
		ShowTooltip(m_MalusTooltip, aHeaderText, aDescriptionText);
	}

	/// <summary>
	/// Asking for the tooltip already open does nothing. Otherwise the blocker goes up, so taps
	/// elsewhere reach the controller through OnTooltipBlockerClicked; the previous tooltip is
	/// hidden and the new one becomes current.
	/// </summary>
	private void ShowTooltip(MatchSettingsTooltip aTooltip, string aHeaderText, string aDescriptionText) {
		if (mCurrentTooltip == aTooltip) {
			return;
		}
		
		m_TooltipBlocker.SetActive(true);
		HideCurrentTooltip();
		
		mCurrentTooltip = aTooltip;
		mCurrentTooltip.Show(aHeaderText, aDescriptionText);
	}
	
	/// <summary>
	/// Lowers the blocker, closes any open tooltip and then tells the controller the start button
	/// is ready for the tutorial, even when no tooltip was open.
	/// </summary>
	public void HideTooltip() {
		m_TooltipBlocker.SetActive(false);
		HideCurrentTooltip();
		TypedController.OnStartButtonReadyForTutorial();
	}

	private void HideCurrentTooltip() {
		if (mCurrentTooltip != null) {
			mCurrentTooltip.Hide();
			mCurrentTooltip = null;
		}
	}

	/// <summary>
	/// Play and purchase buttons are refreshed for every challenge; the spin and respin buttons
	/// only when the user created the challenge.
	/// </summary>
	public void UpdateButtons()
	{
		UpdatePlayFreeButton();
		UpdatePurchaseButton();

		// this line of code here is to get update for matchSent
		BelmeZa.MonoSingleton<ProfileModule>.Instance.FetchUserProfile();

		// Outside the first spin, respin layouts need DEFAULT state and MatchesSent at or above
		// the template's matchSentIncrement. For example, with an increment of 5, four matches
		// sent hides the spin button, while five allows a respin.
		var matchSettings = allalor.common.patterns.Singleton<com.garrarel.snowstorm.template.TemplateManager>.Instance.GetFirstTemplate<com.garrarel.slingo.templates.DynamicMatchSettingConfig>();
		int incrementMatchSent = matchSettings.matchSentIncrement;
		int userMatchSent = BelmeZa.MonoSingleton<ProfileModule>.Instance.UserProfile.MatchesSent;

		if (mModel.IsChallengeCreatedByUser) {
			m_SpinButton.IsEnabled = mModel.IsSpinButtonEnabled;
			// In FIRST_PLAY the respin button is hidden; in any other state it follows the same
			// enabled flag as the spin button.
			if (mScreenState == EMatchSettingsScreenState.FIRST_PLAY) {
				m_SpinRingosButton.gameObject.SetActive(false);
			} 
			else 
			{
				m_SpinRingosButton.IsEnabled = mModel.IsSpinButtonEnabled;
			}

			if (mModel.IsFirstSpin) {
				m_SpinButton.Label.text = EMatchsettingsStringId.GetString(EMatchsettingsStringId.MATCHSETTINGS_BUTTON_SPIN);
				if (mModel.IsSpinButtonEnabled) {
					TypedController.OnSpinButtonReadyForTutorial();
				}
			} else if (mScreenState == EMatchSettingsScreenState.DEFAULT && userMatchSent >= incrementMatchSent) { //free mode has passed.
				// A free respin relabels the spin button; if spinning is blocked, the respin
				// button appears with the free callout instead. Without a free respin the spin
				// button is replaced by the respin button showing RespinCost.
				if (mModel.IsFreeRespin) {
					m_SpinButton.Label.text = EMatchsettingsStringId.GetString(EMatchsettingsStringId.MATCHSETTINGS_BUTTON_DAILYFREERESPIN);
					
					if (mModel.IsSpinButtonEnabled) {
						TypedController.OnFreeRespinButtonReadyForTutorial();
					} else {
						m_SpinRingosButton.gameObject.SetActive(true);
						m_RetryCostLabel.text = EMatchsettingsStringId.GetString(EMatchsettingsStringId.MATCHSETTINGS_CALLOUT_LABEL_FREE);
					}
				} else {
					m_SpinButton.gameObject.SetActive(false);
					m_SpinRingosButton.gameObject.SetActive(true);
					m_RetryCostLabel.text = LocalizationUtil.Format(mModel.RespinCost);
				}
			}
			else {
				// Reached when the state is not DEFAULT or too few matches have been sent.
				m_SpinButton.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Enabled state, icon choice and scale tween all follow IsPlayButtonEnabled; whether the
	/// button is visible is a separate test on funds and ads.
	/// </summary>
	private void UpdatePlayFreeButton()
	{
		m_PlayFreeButton.IsEnabled = mModel.IsPlayButtonEnabled;
		m_PlayFreeButtonIconEnable.gameObject.SetActive(m_PlayFreeButton.IsEnabled);
		m_PlayFreeButtonIconDisable.gameObject.SetActive(!m_PlayFreeButton.IsEnabled);
		
		TweenScale scale = m_PlayFreeButton.GetComponent<TweenScale>();
		scale.enabled = m_PlayFreeButton.IsEnabled;
		
		// Hide free play button when user has enough coins for this challenge and can see the reward ad.
		bool isButtonHidden = m_PlayFreeButton.gameObject.activeSelf;
		// Active only when coins don't cover ChallengeCost and a reward ad is still allowed.
		// UpdatePurchaseButton uses the exact negation, so after both run just one of the two
		// buttons is active.
		m_PlayFreeButton.gameObject.SetActive(!BelmeZa.MonoSingleton<InventoryModule>.Instance.UserCoins.IsEnoughFund(mModel.ChallengeCost) && CanUserSeeRewardAd());
		// isButtonHidden holds whether the button was active before this change, so the switch
		// animation restarts only when the button goes from inactive to active.
		if (m_PlayFreeButton.gameObject.activeSelf && !isButtonHidden)
		{
			m_PlayButtonAnimations.gameObject.SetActive(true);
			m_PlayButtonAnimations.Play("ButtonSwitch", 0, 0f);
		}
	}
	
	private void UpdatePurchaseButton()
	{
		m_PurchaseButton.IsEnabled = mModel.IsPlayButtonEnabled;
		// A challenge costing 0 shows no cost icon at all, whatever the enabled state.
		if (mModel.ChallengeCost == 0)
		{
			m_PurchaseButtonIconEnable.enabled = false;
			m_PurchaseButtonIconDisable.enabled = false;	
		}
		else
		{
			m_PurchaseButtonIconEnable.enabled = m_PurchaseButton.IsEnabled;
			m_PurchaseButtonIconDisable.enabled = !m_PurchaseButton.IsEnabled;
		}
		
		TweenScale scale = m_PurchaseButton.GetComponent<TweenScale>();
		scale.enabled = m_PurchaseButton.IsEnabled;
		
		// Hide play button when user has not enough coins and can watch the reward ad.
		bool isButtonHidden = m_PurchaseButton.gameObject.activeSelf;
		// Active when funds suffice or no ad can be watched; for example, too few coins with ads
		// used up still shows this button.
		m_PurchaseButton.gameObject.SetActive(BelmeZa.MonoSingleton<InventoryModule>.Instance.UserCoins.IsEnoughFund(mModel.ChallengeCost) || !CanUserSeeRewardAd());
		if (m_PurchaseButton.gameObject.activeSelf && !isButtonHidden)
		{
			m_PlayButtonAnimations.gameObject.SetActive(true);
			m_PlayButtonAnimations.Play("ButtonSwitch", 0, 0f);
		}
	}

	/// <summary>
	/// False when no AdRewardConfig template exists. Otherwise it is true while consumed ads stay
	/// below the limit; for example, a limit of 3 allows 0 to 2 consumed and refuses at 3.
	/// </summary>
	private bool CanUserSeeRewardAd() {
		var adRewardConfig = allalor.common.patterns.Singleton<com.garrarel.snowstorm.template.TemplateManager>.Instance.GetFirstTemplate<com.garrarel.slingo.templates.AdRewardConfig>();
		if (adRewardConfig == null) {
			return false;
		}

		int rewardAdsConsumed = BelmeZa.MonoSingleton<ProfileModule>.Instance.UserProfile.RewardAdsConsumed;
		return rewardAdsConsumed < adRewardConfig.limit;
	}

	/// <summary>
	/// Used for challenges the user did not create: each reel is set to the model's modifier at its
	/// own index without the spin animation.
	/// </summary>
	private void DisplayPredeterminedMatchModifiers() {
		for (int i = 0, length = m_MatchSettingsReelList.Count; i < length; i++)
		{
			GridResultItem gridResultItem = mModel.GetMatchModifierAtIndex(i);
			EMatchModifierType resultMatchModifierType = gridResultItem.MatchModifier.MatchModifierType;
			
			MatchSettingsReel currentReel = m_MatchSettingsReelList[i];
			currentReel.UpdateReelInstantly(resultMatchModifierType);
		}
	}
	
	/// <summary>
	/// Stops one reel on the model's modifier at that index through the animated update.
	/// </summary>
	private void DisplayMatchModifierAtIndex(int aReelIndex) {
		GridResultItem gridResultItem = mModel.GetMatchModifierAtIndex(aReelIndex);
		EMatchModifierType resultMatchModifierType = gridResultItem.MatchModifier.MatchModifierType;
		
		MatchSettingsReel currentReel = m_MatchSettingsReelList[aReelIndex];
		currentReel.UpdateReel(resultMatchModifierType);
	}
	
	/// <summary>
	/// With no subscribers the notification is dropped.
	/// </summary>
	private void RaiseReelAnimationComplete(int aReelIndex) {
		if (OnReelSpinAnimationComplete != null) {
			OnReelSpinAnimationComplete(aReelIndex);
		}
	}
	
	/// <summary>
	/// Hooks clicks by fixed index, so the power-up list needs four entries and the reel list
	/// three, and both spin buttons share one controller handler. Inventory events keep the buttons
	/// and power-up counts current while the screen is open.
	/// </summary>
	protected override void RegisterEvents () {
		UIEventListener.Get(m_SpinButton.gameObject).onClick 					+= TypedController.OnSpinButtonClicked;
		UIEventListener.Get(m_SpinRingosButton.gameObject).onClick 					+= TypedController.OnSpinButtonClicked;
		UIEventListener.Get(m_PlayFreeButton.gameObject).onClick 				+= TypedController.OnPlayFreeButtonClicked;
		UIEventListener.Get(m_PurchaseButton.gameObject).onClick 				+= TypedController.OnPurchaseButtonClicked;
		UIEventListener.Get(m_PowerUpButtonList[0].gameObject).onClick 			+= TypedController.OnSlingoVisionButtonClicked;
		UIEventListener.Get(m_PowerUpButtonList[1].gameObject).onClick 			+= TypedController.OnBlastTileButtonClicked;
		UIEventListener.Get(m_PowerUpButtonList[2].gameObject).onClick 			+= TypedController.OnPointMultiplierButtonClicked;
		UIEventListener.Get(m_PowerUpButtonList[3].gameObject).onClick 			+= TypedController.OnInstaSlingoButtonClicked;
		UIEventListener.Get(m_MatchSettingsReelList[0].gameObject).onClick 		+= TypedController.OnMatchModifierReelClicked;
		UIEventListener.Get(m_MatchSettingsReelList[1].gameObject).onClick 		+= TypedController.OnBonusModifierReelClicked;
		UIEventListener.Get(m_MatchSettingsReelList[2].gameObject).onClick 		+= TypedController.OnMalusModifierReelClicked;
		UIEventListener.Get(m_TooltipBlocker).onClick 							+= TypedController.OnTooltipBlockerClicked;
		
		BelmeZa.MonoSingleton<InventoryModule>.Instance.OnCurrencyAmountChanged += OnCurrencyAmountChanged;
		BelmeZa.MonoSingleton<InventoryModule>.Instance.OnPowerupAmountChanged += UpdatePowerUpQuantity;
	}

	/// <summary>
	/// Mirrors RegisterEvents, skipping any reference that is null. The tooltip blocker is unhooked
	/// only when the reel list is non-null, because that check encloses it.
	/// </summary>
	protected override void UnregisterEvents ()
	{
		if (m_SpinButton != null)
		{
			UIEventListener.Get(m_SpinButton.gameObject).onClick 					-= TypedController.OnSpinButtonClicked;
		}

		if (m_SpinRingosButton != null)
		{
			UIEventListener.Get(m_SpinRingosButton.gameObject).onClick 					-= TypedController.OnSpinButtonClicked;
		}
		
		if (m_PurchaseButton != null)
		{
			UIEventListener.Get(m_PurchaseButton.gameObject).onClick 				-= TypedController.OnPurchaseButtonClicked;
		}

		if (m_PlayFreeButton != null)
		{
			UIEventListener.Get(m_PlayFreeButton.gameObject).onClick 				-= TypedController.OnPlayFreeButtonClicked;
		}
		
		if (m_PowerUpButtonList != null)
		{
			if (m_PowerUpButtonList[0] != null)
			{
				UIEventListener.Get(m_PowerUpButtonList[0].gameObject).onClick 			-= TypedController.OnSlingoVisionButtonClicked;
			}

			if (m_PowerUpButtonList[1] != null)
			{
				UIEventListener.Get(m_PowerUpButtonList[1].gameObject).onClick 			-= TypedController.OnBlastTileButtonClicked;
			}

			if (m_PowerUpButtonList[2] != null)
			{
				UIEventListener.Get(m_PowerUpButtonList[2].gameObject).onClick 			-= TypedController.OnPointMultiplierButtonClicked;
			}

			if (m_PowerUpButtonList[3] != null)
			{
				UIEventListener.Get(m_PowerUpButtonList[3].gameObject).onClick 			-= TypedController.OnInstaSlingoButtonClicked;
			}
		}
		
		if (m_MatchSettingsReelList != null)
		{
			if (m_MatchSettingsReelList[0] != null)
			{
				UIEventListener.Get(m_MatchSettingsReelList[0].gameObject).onClick 		-= TypedController.OnMatchModifierReelClicked;
			}

			if (m_MatchSettingsReelList[1] != null)
			{
				UIEventListener.Get(m_MatchSettingsReelList[1].gameObject).onClick 		-= TypedController.OnBonusModifierReelClicked;
			}

			if (m_MatchSettingsReelList[2] != null)
			{
				UIEventListener.Get(m_MatchSettingsReelList[2].gameObject).onClick 		-= TypedController.OnMalusModifierReelClicked;
			}
			
			if (m_TooltipBlocker != null)
			{
				UIEventListener.Get(m_TooltipBlocker).onClick 							-= TypedController.OnTooltipBlockerClicked;
			}
		}
		
		BelmeZa.MonoSingleton<InventoryModule>.Instance.OnCurrencyAmountChanged -= OnCurrencyAmountChanged;
		BelmeZa.MonoSingleton<InventoryModule>.Instance.OnPowerupAmountChanged -= UpdatePowerUpQuantity;
	}

	private string GetFormattedPowerUpQuantity(int aQuantity) {
		return aQuantity.ToString();
	}

	private string GetFormattedChallengeCost(int aCost) {
		return aCost.ToString();
	}
}
