/*
 * Template with one setting, skipButtonEnabled, stored as an int rather than a bool, so readers
 * must compare it against a number.
 */
using UnityEngine;
using FullSerializer;
using System;
using com.garrarel.snowstorm.template;

namespace com.garrarel.slingo.templates
{
    [Serializable]
    public class TutorialConfig : Template
    {
        public int skipButtonEnabled; 
        #region implemented abstract members of Template

        public override string ToString()
        {
            return "[TutorialConfig skipButtonEnabled=\"" + skipButtonEnabled + "\"]";
        }
       
        #endregion
    }
}
