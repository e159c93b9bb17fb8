/*
 * Defines coin shop data read from serialized config. CoinShopConfig holds a list of stores, and
 * each AdvancedCoinShopTemplate names a store and lists its items. Each item carries a sku, a
 * ringo quantity, banner text and colour, a sort order, an icon magnitude and bundled powerups.
 * CoinShopTemplate is a separate flat record that none of the other three types refers to.
 */
using System;
using FullSerializer;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;

namespace com.garrarel.slingo.templates
{

    [Serializable]
    public class AdvancedCoinShopItemTemplate
    {
        public string name;
        public string sku;
        public int ringoQuantity;
        public string bannerText;
        public string bannerColour;
        public int order;
        /// <summary>
        /// Powerups reuse ItemTemplate, so each entry is an id and amount pair.
        /// </summary>
        public List<ItemTemplate> powerups;
        public int ringoIconMagnitude;

        public override string ToString()
        {
            return "[CoinShopTemplate name=\"" + name + "\", sku=\"" + sku + "\", ringoQuantity=\"" + ringoQuantity + "\", bannerText=\"" + bannerText + "\", bannerColour=\"" + bannerColour + "\", order=\"" + order + "\", powerups=\"" + powerups + "\"]";
        }
    }

    [Serializable]
    public class AdvancedCoinShopTemplate
    {
        public string name;
        public List<AdvancedCoinShopItemTemplate> items;

        public override string ToString()
        {
            return "[CoinShopTemplate name=\"" + name + "\", items=\"" + items + "\"]";
        }
    }

    [Serializable]
    public class CoinShopConfig : Template
    {
        /// <summary>
        /// Top of the shop tree; each store in turn lists its own items.
        /// </summary>
        public List<AdvancedCoinShopTemplate> stores;

        public override string ToString ()
        {
            return "[CoinShopConfig stores=\"" + stores + "\"]";
        }
    }

    [Serializable]
    public class CoinShopTemplate
    {
        public string storePackageName;
        public int coinValue;
        public int order;

        public override string ToString ()
        {
            return "[CoinShopTemplate storePackageName=\"" + storePackageName + "\", coinValue=\"" + coinValue + "\", order=\"" + order + "\"]";
        }
    }
}
