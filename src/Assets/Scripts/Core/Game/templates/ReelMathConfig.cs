/*
 * Reel symbol weights as a Template: doubles for number and special sets, jokers, super jokers,
 * bombs, rockets, time add, subtract and pause, and reel locks. It also holds an npc field of the
 * same type that carries a second full set of these weights.
 */
using UnityEngine;
using System;
using com.garrarel.snowstorm.template;
using FullSerializer;

namespace com.garrarel.slingo.templates
{
    [Serializable]
    public class ReelMathConfig : Template
    {
        public double numberSetWeight;
        public double specialSetWeight;
        public double jokerWeight;
        public double superJokerWeight;
        public double bombWeight;
        public double rocketWeight;
        public double timeAddWeight;
        public double timeSubstractWeight;
        public double timePauseWeight;
        public double reelLockWeight;
        /// <summary>
        /// Nested instance of this same class; its own npc can stay null, and ToString leaves this
        /// field out.
        /// </summary>
        public ReelMathConfig npc;

        #region implemented abstract members of Template

        public override string ToString()
        {
            return "[ReelMathConfig numberSetWeight=\"" + numberSetWeight + "\", specialSetWeight=\"" + specialSetWeight + "\", jokerWeight=\"" + jokerWeight + "\", superJokerWeight=\"" + superJokerWeight + "\", bombWeight=\"" + bombWeight + "\", rocketWeight=\"" + rocketWeight + "\", timeAddWeight=\"" + timeAddWeight + "\", timeSubstractWeight=\"" + timeSubstractWeight + "\", timePauseWeight=\"" + timePauseWeight + "\", reelLockWeight=\"" + reelLockWeight + "\"]";
        }

        #endregion
    }

}
