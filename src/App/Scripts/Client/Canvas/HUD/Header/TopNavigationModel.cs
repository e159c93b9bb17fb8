/*
 * Drives the top bar of the HUD, which shows either a title or the player's coin count, a
 * contextual button styled as back, drawer or pause, and a shop button. The coin counter follows
 * InventoryModule's currency-changed event through UpdateRingosQuantity. SuppressRingoUpdates
 * paired with UnsuppressRingoUpdates lets a caller freeze the counter and later bring it to the
 * current quantity, either at once or with a tween. Clicks are passed on to
 * TopNavigationController, and the shop click only while that button is enabled. The language
 * handler added in OnStart is removed in Destroy, and each language change reruns Localize.
 */
using UnityEngine;
using BelmeZa;
using Facebook.MiniJSON;


public class TopNavigationView : BaseStandaloneView
{
    #region Exposed
    public SlingoUIButton   m_ContextualButton                   = null;
    public UIWidget         m_ContextualButtonContainer          = null;
    public UILabel          m_TitleLabel                         = null;
    public UIWidget         m_CurrencyDisplay                    = null;
    public UICounterLabel   m_CurrencyLabel                      = null;
    public LabelButton      m_ShopButton                         = null;
    public UIWidget         m_Background                         = null;
    #endregion
    #region StandaloneView Impl

    /// <summary>
    /// While true, currency-changed events leave the counter untouched; only UnsuppressRingoUpdates
    /// sets it back to false.
    /// </summary>
    private bool m_SuppressRingoUpdates = false;

    protected override void Destroy() 
    {
        LocalizerManager.Instance.OnActiveLanguageChanged -= OnActiveLanguageChanged;
    }

    private TopNavigationController TypedController
    {
        get { return mController as TopNavigationController; }
    }

    private void OnActiveLanguageChanged()
    {
        Localize();
    }

    protected override void Localize() 
    {
        m_ShopButton.Label.text = "+";

        // The coin count is rewritten here as well, without checking m_SuppressRingoUpdates.
        m_CurrencyLabel.SetFormattedValue(BelmeZa.MonoSingleton<InventoryModule>.Instance.UserCoins.Quantity);
    }

    public override void OnModelInitialized(BaseModel aModel)
    {

    }

    /// <summary>
    /// If the shop currency popup is already on screen when the model is ready, the shop button is
    /// disabled, and OnShopButtonClicked then ignores its clicks.
    /// </summary>
    public override void OnModelReady(BaseModel aModel)
    {
        RDataWithLayer popup = MonoSingleton<PopupManager>.Instance.GetData(EScreens.Popup.ShopCurrencyPopupScreen);
        if(ScreenManager.Instance.ContainsScreen(popup.RData))
        {
            m_ShopButton.GetComponent<SlingoUIButton>().isEnabled = false;
        }
    }

    public override void OnModelUpdated(BaseModel aModel)
    {
        
    }

    protected override void OnStart()
    {
        LocalizerManager.Instance.OnActiveLanguageChanged += OnActiveLanguageChanged;
    }

    #endregion

    /// <summary>
    /// Title and coin display are mutually exclusive: showing one hides the other, and showing the
    /// coins also refreshes the count unless updates are suppressed.
    /// </summary>
    public void DisplayCurrency()
    {
        m_TitleLabel.gameObject.SetActive(false);
        m_CurrencyDisplay.gameObject.SetActive(true);
        UpdateRingosQuantity();
    }

    public void DisplayTitle(string aTitleToDisplay)
    {
        m_CurrencyDisplay.gameObject.SetActive(false);
        m_TitleLabel.gameObject.SetActive(true);
        m_TitleLabel.text = aTitleToDisplay;
    }

    public void AdaptToWidget(UIWidget aTargetWidget)
    {
        // Anchoring all four sides to the target with zero offsets makes the background cover
        // exactly the target widget's rectangle; UpdateAnchors applies this now rather than on a
        // later anchor update.
        m_Background.SetAnchor(aTargetWidget.transform);

        m_Background.leftAnchor.absolute = 0;
        m_Background.rightAnchor.absolute = 0;
        m_Background.bottomAnchor.absolute = 0;
        m_Background.topAnchor.absolute = 0;

        m_Background.UpdateAnchors();
    }

    /// <summary>
    /// None hides the whole button container; every other type shows it and picks sprites by name,
    /// with the hover and pressed states sharing the _down sprite.
    /// </summary>
    public void DisplayContextualButton(HUDOptions.EContextualButtonType aType)
    {
        switch (aType)
        {
            case HUDOptions.EContextualButtonType.None: 
                m_ContextualButtonContainer.gameObject.SetActive(false);
                break;
            
            case HUDOptions.EContextualButtonType.BackButton:
                m_ContextualButtonContainer.gameObject.SetActive(true);
                m_ContextualButton.normalSprite = "btn_back";
                m_ContextualButton.hoverSprite = "btn_back_down";
                m_ContextualButton.pressedSprite = "btn_back_down";
                m_ContextualButton.disabledSprite = "btn_back";
                break;

            case HUDOptions.EContextualButtonType.DrawerButton:
                m_ContextualButtonContainer.gameObject.SetActive(true);
                // Only the drawer type sets the click sound, here to ESoundId.None; the back and
                // pause cases leave whatever sound was set before.
                m_ContextualButton.SetCustomClickSoundId(ESoundId.None);
                m_ContextualButton.normalSprite = "btn_drawer";
                m_ContextualButton.hoverSprite = "btn_drawer_down";
                m_ContextualButton.pressedSprite = "btn_drawer_down";
                m_ContextualButton.disabledSprite = "btn_drawer";
                break;

            case HUDOptions.EContextualButtonType.PauseButton:
                m_ContextualButtonContainer.gameObject.SetActive(true);
                m_ContextualButton.normalSprite = "btn_pause";
                m_ContextualButton.hoverSprite = "btn_pause_down";
                m_ContextualButton.pressedSprite = "btn_pause_down";
                m_ContextualButton.disabledSprite = "btn_pause";
                break;

        }
    }


    public void SuppressRingoUpdates()
    {
        m_SuppressRingoUpdates = true;
    }

    /// <summary>
    /// With tween true the label animates to the current coin quantity over 0.5 seconds with linear
    /// easing; with false it jumps straight there.
    /// </summary>
    public void UnsuppressRingoUpdates(bool tween = true)
    {
        m_SuppressRingoUpdates = false;
        if (tween)
            m_CurrencyLabel.TweenValue(-1, BelmeZa.MonoSingleton<InventoryModule>.Instance.UserCoins.Quantity, 0.5f, DG.Tweening.Ease.Linear);
        else
            m_CurrencyLabel.SetFormattedValue(BelmeZa.MonoSingleton<InventoryModule>.Instance.UserCoins.Quantity);
    }

    private void UpdateRingosQuantity()
    {
        if(!m_SuppressRingoUpdates)
            m_CurrencyLabel.SetFormattedValue(BelmeZa.MonoSingleton<InventoryModule>.Instance.UserCoins.Quantity);
    }
    #region Events

    protected override void RegisterEvents()
    {
        // Each handler added here is removed in UnregisterEvents, so handlers do not pile up
        // across register and unregister cycles.
        MonoSingleton<InventoryModule>.Instance.OnCurrencyAmountChanged += UpdateRingosQuantity;

        UIEventListener.Get(m_ContextualButton.gameObject).onClick += TypedController.OnContextualButtonClicked;
        UIEventListener.Get(m_ShopButton.gameObject).onClick += OnShopButtonClicked;
    }

    protected override void UnregisterEvents()
    {
        MonoSingleton<InventoryModule>.Instance.OnCurrencyAmountChanged -= UpdateRingosQuantity;

        // The null checks let unregistering go through when the buttons have already been
        // destroyed or were never assigned.
        if (m_ContextualButton != null && m_ContextualButton.gameObject != null)
        {
            UIEventListener.Get(m_ContextualButton.gameObject).onClick -= TypedController.OnContextualButtonClicked;
        }

        if (m_ShopButton != null && m_ShopButton.gameObject != null)
        {
            UIEventListener.Get(m_ShopButton.gameObject).onClick -= OnShopButtonClicked;
        }
    }

    #endregion
    #region Buttons

    private void OnShopButtonClicked(GameObject aGameObject)
    {
        // Clicks are forwarded only while the shop button is enabled.
        if (m_ShopButton.IsEnabled)
        {
            TypedController.OnShopButtonClicked(aGameObject);
        }
    }
    
    #endregion
}
