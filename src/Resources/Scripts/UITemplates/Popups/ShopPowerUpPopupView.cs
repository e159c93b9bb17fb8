/*
 * Renders the power-up shop popup from the model and the popup data. Which labels and buttons show
 * depends on TutorialMode. An icon and a pointer are placed at the screen position that opened the
 * popup. OnStart caches the popup data, which SetPopupVisual, RegisterEvents and UnregisterEvents
 * then read. In tutorial mode no HUD is created, and the Continue button is wired instead of Buy.
 */
using UnityEngine;

[RequireComponent( typeof( ShopPowerUpPopupController ) )]
public class ShopPowerUpPopupView : PopupSlideView 
{
	public UIWidget    m_HudWidget;
	public LabelButton m_QuitButton;
	public UISprite    m_PowerUpIconContainer;
	public UILabel     m_PowerUpQuantityLabel;
	public UILabel     m_PowerUpNameLabel;
	public UILabel     m_PowerUpDescriptionLabel;
	public UILabel     m_PowerUpPriceLabel;
	public LabelButton m_ContinueButton;
	public LabelButton m_BuyButton;
    public Camera      m_camera;
    public Transform   m_Pointer;
    public LabelButton m_IconSprite;
    public UISprite    m_Icon;
    public UISprite    m_IconQuantityIcon;
    public UILabel     m_IconQuantity;
    public UISprite    m_PurchaseIconSprite;
    /// <summary>
    /// Public, so a value set in the Inspector overrides the 0.2 default.
    /// </summary>
    public float       m_GridScreenHeightCorrective = 0.2f;

    public string m_SlingoVisionSpriteName = "icon_slingoVision";
    public string m_CherubArrowsSpriteName = "icon_instantSlingo";
    public string m_DevilsLuckSpriteName   = "icon_devilsLuck";
    public string m_InstantSlingoSpriteName= "icon_autoSlingo";


    private ShopPowerUpPopupData mShopPowerUpPopupData;

	protected override void Destroy()
	{
	}

	protected override void OnStart()
	{
		mShopPowerUpPopupData = mController.PopupData as ShopPowerUpPopupData;

		if( mShopPowerUpPopupData.TutorialMode == false )
		{
			InstantiateHUD( "" );
		}
	}

	private ShopPowerUpPopupController TypedController
	{
		get
		{
			return mController as ShopPowerUpPopupController;
		}
	}

	public override void OnModelReady( BaseModel aModel )
	{
		SetPopupVisual( aModel as ShopPowerUpPopupModel );
	}

	protected override void Localize()
	{
	
	}

	private void InstantiateHUD( string aTitle = "" )
	{
		HUDOptions hudOptions = new HUDOptions( TypedController.OnQuitButtonClicked, aTitle, HUDOptions.EContextualButtonType.BackButton );
		HUDManager.Instance.InstantiateDefaultHUD( m_HudWidget, hudOptions );
	}

	private void SetPopupVisual( ShopPowerUpPopupModel aModel )
	{
        // Translate is relative and works in the container's own axes, so every call adds the
        // offset again rather than setting a position.
        m_Container.transform.Translate(0f, m_GridScreenHeightCorrective, 0f);

		if( mShopPowerUpPopupData.TutorialMode )
		{
			m_PowerUpQuantityLabel.gameObject.SetActive( false );
			m_BuyButton.gameObject.SetActive( false );
			m_ContinueButton.gameObject.SetActive( true );
			m_ContinueButton.Label.text = EFtueStringId.GetString( EFtueStringId.FTUE_BTN_CONTINUE );
		}
		else
		{
			// The bundle amount gets an x prefix, so an amount of 3 reads "x3"; the cost is shown
			// as a plain number.
			m_PowerUpQuantityLabel.text = "x" + aModel.PowerUpAmount; 
			m_PowerUpPriceLabel.text = aModel.Cost.ToString(); 

			m_PowerUpQuantityLabel.gameObject.SetActive( true );
			m_BuyButton.gameObject.SetActive( true );
			m_ContinueButton.gameObject.SetActive( false );
		}

        // Starts from the slingo vision sprite, so a power-up type not listed below keeps that
        // icon.
        var spriteName = m_SlingoVisionSpriteName;
        switch(mShopPowerUpPopupData.PowerUpType)
        {
            case EPowerUpType.SlingoVision:    
                spriteName = m_SlingoVisionSpriteName;
                break;

            case EPowerUpType.BlastTile: 
                spriteName = m_CherubArrowsSpriteName;
                break;

            case EPowerUpType.PointMultiplier: 
                spriteName = m_DevilsLuckSpriteName;
                break;

            case EPowerUpType.InstaSlingo: 
                spriteName = m_InstantSlingoSpriteName;
                break;
        }

        //Set Texture
        m_PowerUpIconContainer.spriteName = spriteName;
        m_Icon.spriteName = spriteName;

       
		//Set texts
		m_PowerUpNameLabel.text = aModel.PowerUpName;
		m_PowerUpDescriptionLabel.text = aModel.PowerUpDescription;

        // Counts how many of this power-up the player already owns, which decides between the
        // count badge and the purchase sprite below.
        int powerUpQty  = InventoryModule.Instance.PowerUps.GetPowerUpQuantity( mShopPowerUpPopupData.PowerUpType );


        // IconPosition is in screen pixels, and ScreenToWorldPoint treats its z as the distance
        // from m_camera.
        var coordinate = m_camera.ScreenToWorldPoint(mShopPowerUpPopupData.IconPosition);
        m_IconSprite.transform.position = coordinate;
        m_IconSprite.IsEnabled = false;

		//Set Icon quantity texture
		if(powerUpQty > 0)
		{
            // With stock on hand the count badge shows the number, e.g. 5 shows "5". With none,
            // the purchase sprite appears and the count text is cleared.
            m_PurchaseIconSprite.gameObject.SetActive( false );
            m_IconQuantityIcon.gameObject.SetActive( true );
            m_IconQuantity.text = GetFormattedPowerUpQuantity( powerUpQty );
        }
        else
        {
            //Enable purchase texture
            m_PurchaseIconSprite.gameObject.SetActive( true );
            m_IconQuantityIcon.gameObject.SetActive( false );
            m_IconQuantity.text = string.Empty;
        }

        // The pointer keeps its own y, takes the icon's x and gets z 0. An icon at (1.2, -0.8, 0)
        // with the pointer at y 0.5 gives (1.2, 0.5, 0).
        Vector3 pointerPosition = new Vector3(0, 0, 0);
        pointerPosition.y = m_Pointer.position.y;
        pointerPosition.x = coordinate.x;
        m_Pointer.position = pointerPosition;
	}

	/// <summary>
	/// Wires Continue in tutorial mode and Buy otherwise. UnregisterEvents branches on the same
	/// TutorialMode, so it removes the handler that was added here.
	/// </summary>
	protected override void RegisterEvents()
	{
		UIEventListener.Get( m_QuitButton.gameObject ).onClick  += TypedController.OnQuitButtonClicked;

		if( mShopPowerUpPopupData.TutorialMode )
		{
			UIEventListener.Get( m_ContinueButton.gameObject ).onClick += TypedController.OnContinueButtonClicked;
		}
		else
		{
			UIEventListener.Get( m_BuyButton.gameObject ).onClick += TypedController.OnBuyButtonClicked;
		}
	}

	protected override void UnregisterEvents()
	{
		UIEventListener.Get( m_QuitButton.gameObject ).onClick       -= TypedController.OnQuitButtonClicked;
		if( mShopPowerUpPopupData.TutorialMode )
		{
			UIEventListener.Get( m_ContinueButton.gameObject ).onClick -= TypedController.OnContinueButtonClicked;
		}
		else
		{
			UIEventListener.Get( m_BuyButton.gameObject ).onClick -= TypedController.OnBuyButtonClicked;
		}
	}

	protected override float BackgroundAlpha
	{
		get
		{
			// Reads the data from the controller rather than the cached field. This gives a nearly
			// transparent 0.01 background in tutorial mode and 0.75 otherwise.
			return ( mController.PopupData as ShopPowerUpPopupData ).TutorialMode ? 0.01f : 0.75f;
		}
	}

	/// <summary>
	/// Plain integer text, e.g. 12 becomes "12".
	/// </summary>
	private string GetFormattedPowerUpQuantity( int aQuantity )
	{
		return aQuantity.ToString();
	}
}
