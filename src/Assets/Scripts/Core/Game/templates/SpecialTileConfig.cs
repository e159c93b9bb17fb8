/*
 * Integer settings for special tiles as a Template: amounts for time add, pause and subtract, plus
 * a spin count and a time for reel locks. These are the same tile kinds that ReelMathConfig
 * weights by name.
 */
using UnityEngine;
using System;
using com.garrarel.snowstorm.template;
using FullSerializer;

namespace com.garrarel.slingo.templates
{
    [Serializable]
    public class SpecialTileConfig : Template
    {
        public int timeAdd;
        public int timePause;
        public int timeSubstract;

        public int reelLockSpin;
        public int reelLockTime;

        #region implemented abstract members of Template

        public override string ToString()
        {
            return "[SpecialTileConfig timeAdd=\"" + timeAdd + "\", timePause=\"" + timePause + "\", timeSubstract=\"" + timeSubstract + "\", reelLockSpin=\"" + reelLockSpin + "\", reelLockTime=\"" + reelLockTime + "\"]";
        }

        #endregion
    }

}
