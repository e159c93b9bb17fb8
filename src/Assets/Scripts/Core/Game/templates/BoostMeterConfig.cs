/*
 * Boost meter settings as a Template: a tick count plus a list of BoostMeterReward entries, each
 * pairing an integer rewardTime with a rewardPercent.
 */
using System;
using FullSerializer;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;

namespace com.garrarel.slingo.templates
{
	[Serializable]
	public class BoostMeterConfig : Template
	{
		public int numberTicks;
		public List<BoostMeterReward> reward;

		public override string ToString ()
		{
			return "[BoostMeterConfig numberTicks=\"" + numberTicks + "\", reward=\"" + reward + "\"]";
		}
	}

	[Serializable]
	public class BoostMeterReward
	{
		public int rewardTime;
		/// <summary>
		/// Stored as a double, so fractional percentages survive deserialization.
		/// </summary>
		public double rewardPercent;

		public override string ToString()
		{
			return "[BoostMeterReward rewardTime=\"" + rewardTime + "\", rewardPercent=\"" + rewardPercent + "\"]";
		}
	}
}
