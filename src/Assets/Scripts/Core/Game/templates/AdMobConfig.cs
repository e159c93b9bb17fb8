/*
 * Holds ad display settings as a serializable Template subclass: a master isEnabled flag, three
 * per-screen flags and three integer thresholds, all filled from serialized data. No logic lives
 * here, and ToString only echoes every field for logging.
 */
using UnityEngine;
using System;

using com.garrarel.snowstorm.template;
using FullSerializer;

namespace com.garrarel.slingo.templates
{
    [Serializable]
    public class AdMobConfig : Template
    {
        public bool isEnabled;
        public bool isActiveOnSendChallenge;
        public bool isActiveOnContinue;
        public bool isActiveOnMainMenu;

        public int showAfterLevel;
        public int showAfterMatchAmount;
        public int showOnMainMenuAmount;

        /// <summary>
        /// Parameterless constructor that a serializer can call before it assigns the public
        /// fields.
        /// </summary>
        public AdMobConfig()
        {
        }

        #region implemented abstract members of Template

        public override string ToString()
        {
            return "[AdMobConfig isEnabled=\"" + isEnabled + "\"," +
                "  isActiveOnSendChallenge=\"" + isActiveOnSendChallenge + "\"," +
                "  isActiveOnContinue=\"" + isActiveOnContinue + "\"," +
                "  isActiveOnMainMenu=\"" + isActiveOnMainMenu + "\"," +
                "  showAfterLevel=\"" + showAfterLevel + "\"," +
                "  showAfterMatchAmount=\"" + showAfterMatchAmount + "\"," +
                "  showOnMainMenuAmount=\"" + showOnMainMenuAmount + "\"]" ;
        }

        #endregion

    }


}
