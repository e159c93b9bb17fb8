/*
 * Template carrying one isEnabled switch, deserialized from config and printed by ToString;
 * nothing else lives in this type.
 */
using UnityEngine;
using com.garrarel.snowstorm.template;
using FullSerializer;
using System;

namespace com.garrarel.slingo.templates
{
    [Serializable]
    public class IncentiveInviteEventConfig : Template
    {
        public bool isEnabled;

        #region implemented abstract members of Template

        public override string ToString()
        {
            return "[IncentiveInviteEventConfig isEnabled=\"" + isEnabled + "\"]";
        }

        #endregion

    }

}
