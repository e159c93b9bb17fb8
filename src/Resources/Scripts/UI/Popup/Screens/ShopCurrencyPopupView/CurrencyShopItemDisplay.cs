/*
 * Renders one currency shop entry. UpdateDisplay copies a CurrencyShopItem into the banner, icon,
 * title, quantity, price and power-up widgets, then hooks the buy button so a click passes this
 * display back through the stored callback. The power-up layout depends on how many power-ups the
 * bundle has and on whether any has a quantity above one. OnDestroy removes the click handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.garrarel.slingo.templates;

public class CurrencyShopItemDisplay
    : BelmeZa.UnityBehaviour
{
    private const string DEFAULT_BANNER_COLOUR = "0xFF0000";
    private const float POWERUP_PACK_LABEL_OFFSET = -70;

    public UILabel m_RingosQuantityLabel;
    public UILabel m_DiscountLabel;
    public LabelButton m_BuyButton;
    public UILabel m_BannerLabel;
    public UISprite m_BannerBacking;
	public UISprite m_RingosIcon;
	public UILabel m_Title;
	public List<CurrencyShopPowerupDisplay> m_PowerupViews;
	public Transform m_PowerupContainer;
	public UILabel m_PowerupPackLabel;
	
	/// <summary>
	/// Indexed by RingoIconMagnitude, in the same order as the model's SMALL, MEDIUM, BIG, HUGE
	/// values, so the magnitude must be 0 to 3.
	/// </summary>
	private List<string> mRingoIconNames = new List<string>(new[]{"icn_storeRingos_small", "icn_storeRingos_medium", "icn_storeRingos_big", "icn_storeRingos_huge"});

    private CurrencyShopItem mCurrencyShopItem;
    private Action<CurrencyShopItemDisplay> mBuyCallback;

    protected override void OnDestroy()
    {
        UIEventListener.Get(m_BuyButton.gameObject).onClick -= OnBuyButtonClicked;
        base.OnDestroy();
    }
	
    public CurrencyShopItem CurrencyShopItem
    {
        get { return mCurrencyShopItem; }
    }

    public void UpdateDisplay(CurrencyShopItem aCurrencyShopItem, Action<CurrencyShopItemDisplay> aBuyCallback)
    {
        mCurrencyShopItem = aCurrencyShopItem;
        mBuyCallback = aBuyCallback;

        // The banner is optional in the prefab; if either widget is unassigned, the banner is left
        // untouched.
        if (m_BannerLabel != null && m_BannerBacking != null)
        {
            // An empty banner text hides both banner widgets. Non-empty text with an empty colour
            // uses DEFAULT_BANNER_COLOUR. A null text is not equal to string.Empty and takes the
            // visible branch.
            if (aCurrencyShopItem.BannerText != string.Empty)
            {
                m_BannerLabel.text = aCurrencyShopItem.BannerText;
                if (aCurrencyShopItem.BannerColour != string.Empty)
                {
                    m_BannerBacking.color = ColorUtil.FromHex(aCurrencyShopItem.BannerColour);
                }
                else
                {
                    m_BannerBacking.color = ColorUtil.FromHex(DEFAULT_BANNER_COLOUR);
                }
            }
            else
            {
                m_BannerBacking.gameObject.SetActive(false);
                m_BannerLabel.gameObject.SetActive(false);
            }
        }

		m_RingosIcon.spriteName = mRingoIconNames[aCurrencyShopItem.RingoIconMagnitude]; 
		m_Title.text = aCurrencyShopItem.ItemName;

        m_RingosQuantityLabel.text = LocalizationUtil.Format(aCurrencyShopItem.RingosQuantity);
        m_BuyButton.Label.text = aCurrencyShopItem.PriceString;

        // With no power-ups, the power-up views, pack label and container keep their prefab state.
        if (aCurrencyShopItem.Powerups != null && aCurrencyShopItem.Powerups.Count > 0)
        {
            bool moreThanOnePowerup = false;
            // Walks the views, not the power-ups: extra views are hidden, and power-ups beyond the
            // number of views are not shown.
            for (int i = 0; i < m_PowerupViews.Count; i++)
            {
                if (i < aCurrencyShopItem.Powerups.Count)
                {
                    // Tracks whether any quantity label will be visible, since
                    // CurrencyShopPowerupDisplay hides its label for amounts of one or less.
                    if (aCurrencyShopItem.Powerups[i].amount > 1)
                    {
                        moreThanOnePowerup = true;
                    }
                   m_PowerupViews[i].Initialize(aCurrencyShopItem.Powerups[i].id, aCurrencyShopItem.Powerups[i].amount);
                }
                else
                {
                    m_PowerupViews[i].gameObject.SetActive(false);
                } 
            }
            // When no quantity labels show, the pack label moves to y = -70.
            if (!moreThanOnePowerup)
            {
                Vector3 tPosition = m_PowerupPackLabel.transform.localPosition;
                tPosition.y = POWERUP_PACK_LABEL_OFFSET;
                m_PowerupPackLabel.transform.localPosition = tPosition;
            }
            // Places the container by power-up count; three power-ups put it at x = -65. Counts
            // outside 1 to 4 keep the current position.
            if (m_PowerupXOffsets.ContainsKey(aCurrencyShopItem.Powerups.Count))
            {
                Vector3 tPosition = m_PowerupContainer.localPosition;
                tPosition.x = m_PowerupXOffsets[aCurrencyShopItem.Powerups.Count];
                m_PowerupContainer.localPosition = tPosition;
            }
        }
        

        // Added on each UpdateDisplay call and removed once in OnDestroy.
        UIEventListener.Get(m_BuyButton.gameObject).onClick += OnBuyButtonClicked;
    }

    private void OnBuyButtonClicked(GameObject aGameObject)
    {
        // Passes this display so the receiver can read its CurrencyShopItem.
        mBuyCallback.Invoke(this);
    }

	/// <summary>
	/// Container x positions, keyed by the number of power-ups in the bundle.
	/// </summary>
	private static readonly Dictionary<int, float> m_PowerupXOffsets = new Dictionary<int, float>
	{
		{1, -50},
		{2,  15},
		{3, -65},
		{4,   0},
	};
}
