/*
 * Tier table as a Template: a list of TierTemplate entries, each pairing slingoNeeded with a
 * bonusValue. Nothing here sorts the list, so it keeps the order in which it was loaded.
 */
using System;
using FullSerializer;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;

namespace com.garrarel.slingo.templates
{
	[Serializable]
	public class TierCellConfig : Template
	{
		public List<TierTemplate> tier;

		public override string ToString ()
		{
			return "[TierCellConfig tier=\"" + tier + "\"]";
		}
	}

	[Serializable]
	public class TierTemplate
	{
		public int slingoNeeded;
		public int bonusValue;

		public override string ToString ()
		{
			return "[TierTemplate slingoNeeded=\"" + slingoNeeded + "\", bonusValue=\"" + bonusValue + "\"]";
		}
	}
}
