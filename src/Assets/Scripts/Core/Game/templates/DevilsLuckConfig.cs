/*
 * Powerup config extending AbstractPowerupConfig with one integer, pointMultiplicator, which
 * ToString prints; no scoring arithmetic happens here.
 */
using UnityEngine;
using System;
using com.garrarel.snowstorm.template;
using FullSerializer;

namespace com.garrarel.slingo.templates
{
    [Serializable]
    public class DevilsLuckConfig : AbstractPowerupConfig
    {
		public int pointMultiplicator;

        #region implemented abstract members of Template

        public override string ToString()
        {
			return "[DevilsLuckConfig pointMultiplicator=\"" + pointMultiplicator + "\"]";
        }

        #endregion
    }

}
