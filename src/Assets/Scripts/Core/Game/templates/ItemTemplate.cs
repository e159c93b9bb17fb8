/*
 * Serializable id and amount pair, reused by the shop, level-up, bundle and starting inventory
 * lists.
 */
using System;

namespace com.garrarel.slingo.templates
{
    [Serializable]
	public class ItemTemplate
	{

		public int id;
		public int amount;

		public override string ToString ()
		{
			return "[ItemTemplate id=\"" + id + "\", amount=\"" + amount + "\"]";
		}


	}
}
