/*
 * Template listing the starting items as ItemTemplate id and amount pairs, printed by ToString.
 */
using System;
using FullSerializer;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;

namespace com.garrarel.slingo.templates
{
	[Serializable]
	public class StartingInventoryConfig : Template
	{
		public List<ItemTemplate> items;

		public override string ToString ()
		{
			return "[StartingInventoryConfig items=\"" + items + "\"]";
		}
	}
}
