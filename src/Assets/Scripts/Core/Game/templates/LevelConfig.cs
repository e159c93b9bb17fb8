/*
 * Level progression data. LevelConfig holds steps per level, a level cap, and a list of
 * LevelupRewardsTemplate entries, each tying a level number to a list of ItemTemplate rewards.
 * LevelVanityTemplate pairs an id and a long localizationId with the level at which it is
 * acquired, and nothing in this file links it to LevelConfig.
 */
using UnityEngine;
using System;
using com.garrarel.snowstorm.template;
using FullSerializer;
using System.Collections.Generic;

namespace com.garrarel.slingo.templates
{
	[Serializable]
	public class LevelConfig : Template
    { 
		public int stepPerLevel;
		public int maxLevel;
		public List<LevelupRewardsTemplate> levelupRewards;

		public override string ToString ()
        {
            return "[LevelConfig stepPerLevel=\"" + stepPerLevel + "\", maxLevel=\"" + maxLevel + "\", levelupRewards=\"" + levelupRewards + "\"]";
        }
    }

	[Serializable]
	public class LevelupRewardsTemplate
	{
		public List<ItemTemplate> rewards;
		public int level;

		public override string ToString ()
		{
			return "[LevelupRewardsTemplate rewards=\"" + rewards + "\", level=\"" + level + "\"]";
		}
	}

	[Serializable]
	public class LevelVanityTemplate
	{
		public int id;
		public long localizationId;
		public int levelAcquired;

		public override string ToString ()
		{
			return "[LevelVanityTemplate id=\"" + id + "\", localizationId=\"" + localizationId + "\", levelAcquired=\"" + levelAcquired + "\"]";
		}
	}
}
