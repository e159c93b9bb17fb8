using UnityEngine;
using System;
using com.garrarel.snowstorm.template;
using FullSerializer;
using com.garrarel.slingo.powerups;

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
