/*
 * Fills the currency shop popup from its model. Each prebuilt item slot either shows a shop item
 * or is hidden. The starter pack slot either shows its item or is hidden, and the layout is then
 * shifted to fill the gap. The quit button and the HUD back action both go to the controller's
 * quit handler. Item clicks are reduced to the clicked CurrencyShopItem before they reach the
 * controller.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(ShopCurrencyPopupController))]
public class ShopCurrencyPopupView : PopupSlideView
{
    public UIWidget               m_HUDWidget;
    public UIButton               m_QuitButton;
    public List<CurrencyShopItemDisplay> m_DisplayList;
    public CurrencyShopItemDisplay m_StarterPackDisplay;
    public Transform              m_ItemContainer;
    public GameObject             m_StarterPackContainer;

    private const float ITEM_CONTAINER_ALT_Y = -55f;
    private const float QUIT_BUTTON_ALT_Y    = 625f;

    protected override void Destroy()
    {
        m_DisplayList.Clear();
    }

    protected override void OnStart()
    {
        InstantiateDefaultHUD();
    }

    protected override float BackgroundAlpha
    {
        get
        {
            return 0.75f;
        }
 
    }

    private ShopCurrencyPopupController TypedController
    {
        get
        {
            return mController as ShopCurrencyPopupController;
        }
    }

    protected override void Localize()
    {

    }

    /// <summary>
    /// Slot i shows model item i, so with 4 slots and 3 items the fourth slot's GameObject is
    /// deactivated. aModel must be a ShopCurrencyPopupModel; otherwise typedModel is null and the
    /// first model access throws.
    /// </summary>
    public override void OnModelReady( BaseModel aModel )
    {
        ShopCurrencyPopupModel typedModel = aModel as ShopCurrencyPopupModel;
        
        int displayCount = m_DisplayList.Count;
        for( int i = 0; i < displayCount; ++i )
        {
            CurrencyShopItem shopItem = typedModel.GetShopItemAtIndex(i);
            if (shopItem != null)
            {
                m_DisplayList[i].UpdateDisplay(shopItem, OnCurrencyShopItemClicked);
            }
            else
            {
                m_DisplayList[i].gameObject.SetActive(false);
            }
        }

        CurrencyShopItem starterPackItem = typedModel.GetStarterPackItem();
        if( starterPackItem != null )
        {
            m_StarterPackDisplay.UpdateDisplay(starterPackItem, OnCurrencyShopItemClicked);
        }
        else
        {
            // With no starter pack, the item container moves to y -55 and the quit button to y
            // 625, keeping its own x and z, before the starter pack container is hidden.
            m_ItemContainer.localPosition = new Vector3(0f, ITEM_CONTAINER_ALT_Y, 0f);

            Vector3 quitPos = m_QuitButton.transform.localPosition;
            quitPos.y = QUIT_BUTTON_ALT_Y;
            m_QuitButton.transform.localPosition = quitPos;
            
            m_StarterPackContainer.SetActive(false);
        }
    }

    private void InstantiateDefaultHUD()
    {
        HUDOptions hudOptions = new HUDOptions( TypedController.OnQuitButtonClicked, string.Empty, HUDOptions.EContextualButtonType.None );
        HUDManager.Instance.InstantiateDefaultHUD( m_HUDWidget, hudOptions );
    }

    /// <summary>
    /// UnregisterEvents removes this same method group, and the two must stay in step or the
    /// handler would be attached twice.
    /// </summary>
    protected override void RegisterEvents()
    {
        UIEventListener.Get(m_QuitButton.gameObject).onClick       += TypedController.OnQuitButtonClicked;
    }

    protected override void UnregisterEvents()
    {
        UIEventListener.Get(m_QuitButton.gameObject).onClick       -= TypedController.OnQuitButtonClicked;
    }

    /// <summary>
    /// Receives the clicked slot and hands only its CurrencyShopItem to the controller.
    /// </summary>
    private void OnCurrencyShopItemClicked( CurrencyShopItemDisplay aCurrencyShopItemDisplay )
    {
        TypedController.OnCurrencyShopItemClicked( aCurrencyShopItemDisplay.CurrencyShopItem );
    }
}
