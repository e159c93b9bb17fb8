/*
 * Shows one power-up icon in a shop bundle by mapping its numeric type to a sprite. An "xN"
 * quantity label appears only when the quantity is above one.
 */
using System;
using System.Collections.Generic;
using BelmeZa;

public class CurrencyShopPowerupDisplay
	: UnityBehaviour
{
	public UISprite m_PowerupIcon;
	public UILabel m_QuantityLabel;

	public void Initialize(int powerupType, int quantity)
	{
		if (m_PowerupSpriteMap.ContainsKey(powerupType))
		{
			m_PowerupIcon.spriteName = m_PowerupSpriteMap[powerupType];
		}
		else
		{
			// Unmapped types throw, so every power-up id used in shop bundles needs a key in the
			// map below.
			throw new Exception(string.Format("No sprite mapped for powerup type \"{0}\".", powerupType));
		}
		if (quantity > 1)
		{
			m_QuantityLabel.text = "x" + quantity;
		}
		else
		{
			// A quantity of 1 or less hides the label; 4 shows "x4".
			m_QuantityLabel.gameObject.SetActive(false);
		}
	}

	private static readonly Dictionary<int, string> m_PowerupSpriteMap = new Dictionary<int, string>
	{
		{2, "icon_slingoVision"},
		{3, "icon_instantSlingo"},
		{4, "icon_devilsLuck"},
		{5, "icon_autoSlingo"},
	};
}
