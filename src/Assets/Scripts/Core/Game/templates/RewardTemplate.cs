/*
 * Serializable reward entry that names its item by string, unlike ItemTemplate's integer id, and
 * adds a quantity.
 */
using System;

namespace com.garrarel.slingo.templates
{
	[Serializable]
	public class RewardTemplate
	{
		public string item;
		public int quantity;

		public override string ToString ()
		{
			return "[RewardTemplate item=\"" + item + "\", quantity=\"" + quantity + "\"]";
		}
	}
}
