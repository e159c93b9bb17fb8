/*
 * Resolves, during Initialize, the shop bundle for one power-up at one shop location. It exposes
 * that bundle's id and cost, the power-up type and amount of its first item, and the localized
 * name and description. Initialize must run before any bundle property is read, because they all
 * dereference the chosen template.
 */
using BelmeZa;
using System;
using System.Collections.Generic;
using com.garrarel.slingo.templates;

public class ShopPowerUpPopupModel : PopupSlideModel 
{
    private ShopPowerUpPopupData        mShopPowerUpPopupData;
    private ShopBundleTemplate          mShopBundleTemplate;

    public ShopPowerUpPopupModel( ShopPowerUpPopupData aShopPowerUpPopupData )
    {
        mShopPowerUpPopupData = aShopPowerUpPopupData;
    }

    protected override void Destroy()
    {

    }
    
    public override void Initialize()
    {
		ParseShopBundleTemplates();
    }

    public int BundleId
    {
        get
        {
            return mShopBundleTemplate.id;
        }
    }

    public int Cost
    {
        get
        {
            return mShopBundleTemplate.cost;
        }
    }

    /// <summary>
    /// The bundle's first item defines the power-up. Because the search requires that item to match
    /// the requested type, this equals the popup data's PowerUpType whenever a bundle was found.
    /// </summary>
    public EPowerUpType PowerUpType
    {
		get
		{
            return (EPowerUpType)mShopBundleTemplate.items[0].id;
		}
    }

    public int PowerUpAmount
    {
		get
		{
			return mShopBundleTemplate.items[0].amount;
		}
    }

	public string PowerUpName
	{
		get
        {
            // The four known power-up types map to their localized title; any other value yields
            // an empty string.
            switch (PowerUpType)
            {
                case EPowerUpType.SlingoVision:
                    return EPowerupsStringId.GetString(EPowerupsStringId.POWERUPS_TITLE_SLINGOVISION);
                case EPowerUpType.BlastTile:
                    return EPowerupsStringId.GetString(EPowerupsStringId.POWERUPS_TITLE_BLASTTILES);
                case EPowerUpType.PointMultiplier:
                    return EPowerupsStringId.GetString(EPowerupsStringId.POWERUPS_TITLE_POINTMULTIPLIER);
                case EPowerUpType.InstaSlingo:
                    return EPowerupsStringId.GetString(EPowerupsStringId.POWERUPS_TITLE_INSTASLINGO);
                default:
                    return string.Empty;
            }
        }
	}

	public string PowerUpDescription
	{
		get
		{
            switch (PowerUpType)
            {
                case EPowerUpType.SlingoVision:
                    return EPowerupsStringId.GetString(EPowerupsStringId.POWERUPS_LABEL_SLINGOVISION);
                case EPowerUpType.BlastTile:
                    return EPowerupsStringId.GetString(EPowerupsStringId.POWERUPS_LABEL_BLASTTILES);
                case EPowerUpType.PointMultiplier:
                    return EPowerupsStringId.GetString(EPowerupsStringId.POWERUPS_LABEL_POINTMULTIPLIER);
                case EPowerUpType.InstaSlingo:
                    return EPowerupsStringId.GetString(EPowerupsStringId.POWERUPS_LABEL_INSTASLINGO);
                default:
                    return string.Empty;
            }
		}
	}

	public EInGameShopLocation ShopLocation
	{
		get
		{
			return mShopPowerUpPopupData.ShopLocation;
		}
	}

	/// <summary>
	/// Sorts the configured bundles by order, then keeps the first one whose shop equals the
	/// location's integer value and whose first item id equals the requested power-up. With
	/// matching bundles of order 3 and 1, the order 1 bundle is chosen. If none matches, the
	/// template stays null.
	/// </summary>
	private void ParseShopBundleTemplates()
    {
        List<ShopBundleTemplate> bundleList = PurchaseModule.Instance.BundlesShopConfiguration.bundles;
        // Sorting happens in place on the list held by PurchaseModule's configuration, so the new
        // order stays on that shared list.
        bundleList.Sort((ShopBundleTemplate a, ShopBundleTemplate b) =>
                        {
                            return a.order.CompareTo(b.order);
                        }
                       );
        int count = bundleList.Count;
        for (int i = 0; i < count; i++)
        {
            ShopBundleTemplate shopBundleTemplate = bundleList[i];
            if (shopBundleTemplate.shop != (int)mShopPowerUpPopupData.ShopLocation )
            {
                continue;
            }
            if ((EPowerUpType)shopBundleTemplate.items[0].id != mShopPowerUpPopupData.PowerUpType)
            {
                continue;
            }
            mShopBundleTemplate = shopBundleTemplate;
            break;
        }
    }
}
