/*
 * Carries the inputs of the power-up shop popup: the power-up to offer, the shop location used to
 * pick its bundle, the screen position of the icon that opened it, and whether the popup runs as a
 * tutorial step.
 */
using BelmeZa;
using UnityEngine;

public class ShopPowerUpPopupData : AbstractPopupData 
{
	private EPowerUpType mPowerUpType;
	private EInGameShopLocation mShopLocation;
	private Vector3 	mIconPosition;
	private bool		mTutorialMode;

	public EPowerUpType PowerUpType
	{
		get
		{
			return mPowerUpType;
		}
		set
		{
			mPowerUpType = value;
		}
	}

	public EInGameShopLocation ShopLocation
	{
		get
		{
			return mShopLocation;
		}
		set
		{
			mShopLocation = value;
		}
	}

	public Vector3 IconPosition
	{
		get
		{
			return mIconPosition;
		}
		set
		{
			mIconPosition = value;
		}
	}
	public bool TutorialMode
	{
		get
		{
			return mTutorialMode;
		}
		set
		{
			mTutorialMode = value;
		}
	}

	public override EScreens.Popup GetPopupType()
    {
        return EScreens.Popup.ShopPowerUpPopupScreen;
    }
}
