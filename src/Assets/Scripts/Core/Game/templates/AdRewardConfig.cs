/*
 * Describes rewarded ad placements as a three-level serializable tree. AdRewardConfig holds a
 * limit and a list of placements, each placement has a name and one reward, and each reward pairs
 * an integer item with a quantity. Each ToString calls ToString on its child field.
 */
using System;
using System.Collections.Generic;
using FullSerializer;
using com.garrarel.snowstorm.template;

namespace com.garrarel.slingo.templates
{
	[Serializable]
	public class AdRewardConfig : Template
	{
		public int limit;

		/// <summary>
		/// ToString below calls adplacement.ToString() directly, so this list must be set before
		/// the config is printed.
		/// </summary>
		public List<AdRewardPlacementTemplate> adplacement;

        #region implemented abstract members of Template

        public AdRewardConfig ()
        {
        }

        public override string ToString ()
        {
            return "[AdRewardConfig limit=\"" + limit.ToString () + "\"," +
            "  adplacement=\"" + adplacement.ToString () + "\"]";
        }

        #endregion
    }

    [Serializable]
    public class AdRewardPlacementTemplate
    {
        public string name;
        public AdRewardRewardTemplate reward;

        public AdRewardPlacementTemplate ()
        {
        }

        public override string ToString ()
        {
            return "[AdRewardPlacementTemplate name=\"" + name + "\"," +
            "  reward=\"" + reward.ToString () + "\"]";
        }
    }

    [Serializable]
    public class AdRewardRewardTemplate
    {
        public int item;
        public int quantity;

        public AdRewardRewardTemplate ()
        {
        }

        public override string ToString ()
        {
            return "[AdRewardRewardTemplate item=\"" + item.ToString () + "\"," +
            "  quantity=\"" + quantity.ToString () + "\"]";
        }
    }
}
