/*
 * Powerup settings derived from AbstractPowerupConfig. It adds two integers, an arrowsPerSpin
 * count and a maxArrows cap, and ToString prints both.
 */
using UnityEngine;
using System;
using com.garrarel.snowstorm.template;
using FullSerializer;

namespace com.garrarel.slingo.templates
{
    [Serializable]
    public class CherubsArrowsConfig : AbstractPowerupConfig
    {
        public int arrowsPerSpin;
        public int maxArrows;

        #region implemented abstract members of Template

        public override string ToString()
        {
            return "[CherubsArrowsConfig arrowsPerSpin=\"" + arrowsPerSpin + "\", maxArrows=\"" + maxArrows + "\"]";
        }

        #endregion
    }

}
