/*
 * Leaderboard tier settings as a Template: four rank ranges, each with an upper and a lower bound
 * field, and a ringo reward per tier. Each field has a built-in default that serialized data can
 * overwrite.
 */
using System;
using com.garrarel.snowstorm.template;

namespace com.garrarel.slingo.templates
{
	[Serializable]
	public class LeaderboardConfig : Template 
	{
		/// <summary>
		/// The defaults put the smaller rank in the UpperBound field, so tier 2 runs from 2 to 25,
		/// tier 3 from 26 to 100, and tier 4 from 101 to 500.
		/// </summary>
		public int tier1UpperBound = 1;
		public int tier1LowerBound = 1;
		public int tier2UpperBound = 2;
		public int tier2LowerBound = 25;
		public int tier3UpperBound = 26;
		public int tier3LowerBound = 100;
		public int tier4UpperBound = 101;
		public int tier4LowerBound = 500;
		
		public int tier1RingoReward = 4000;
		public int tier2RingoReward = 3000;
		public int tier3RingoReward = 2000;
		public int tier4RingoReward = 1000;

        public override string ToString ()
        {
            return "[tier1UpperBound=\"" + tier1UpperBound + "\", tier1LowerBound=\"" + tier1LowerBound + "\", tier2UpperBound=\"" + tier2UpperBound + "\", tier2LowerBound=\"" + tier2LowerBound + "\", tier3UpperBound=\"" + tier3UpperBound + "\", tier3LowerBound=\"" + tier3LowerBound + "\", tier4UpperBound=\"" + tier4UpperBound + "\", tier4LowerBound=\"" + tier4LowerBound + "\", tier1RingoReward=\"" + tier1RingoReward + "\", tier2RingoReward=\"" + tier2RingoReward + "\", tier3RingoReward=\"" + tier3RingoReward + "\", tier4RingoReward=\"" + tier4RingoReward + "\"]";
        }
    }
}
