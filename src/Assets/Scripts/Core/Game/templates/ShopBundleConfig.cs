/*
 * Shop bundles as a Template: a list of ShopBundleTemplate entries, each holding ItemTemplate
 * contents, an integer cost, a sort order, its own id and a shop number.
 */
using System;
using FullSerializer;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;

namespace com.garrarel.slingo.templates
{
	[Serializable]
	public class ShopBundleConfig : Template
	{
		public List<ShopBundleTemplate> bundles;

		public override string ToString ()
		{
			return "[ShopBundleConfig bundles=\"" + bundles + "\"]";
		}
	}

	[Serializable]
	public class ShopBundleTemplate
	{
		public List<ItemTemplate> items;
		public int cost;
		public int order;
		public int id;
		public int shop;

		public override string ToString ()
		{
			return "[ShopBundleTemplate items=\"" + items + "\", cost=\"" + cost + "\", order=\"" + order + "\", id=\"" + id + "\", shop=\"" + shop + "\"]";
		}
	}
}
