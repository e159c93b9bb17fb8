/*
 * Daily reward data. DailyRewardConfig lists DailyAwards bands and reset hours, and each band
 * spans lower to upper with a dictionary that maps string keys to integer weights.
 */
using System;
using FullSerializer;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;

namespace com.garrarel.slingo.templates
{
	[Serializable]
	public class DailyRewardConfig : Template
	{
		public List<DailyAwards> dailyAwards;
		public List<int> resetHoursList;

		public override string ToString ()
		{
			return "[DailyRewardConfig resetHoursList=\"" + resetHoursList + "\"]";
		}
	}

	[Serializable]
	public class DailyAwards
	{
		public int lower;
		public int upper;
		public Dictionary<string, int> weights;

		public override string ToString ()
		{
			return "[DailyAwards lower=\"" + lower + "\", upper=\"" + upper + "\"]";
		}
	}
}
