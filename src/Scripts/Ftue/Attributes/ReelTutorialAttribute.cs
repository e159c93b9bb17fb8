/*
 * Attribute holding an optional tutorial logic type, null when omitted.
 */
using System;

public class ReelTutorialAttribute : Attribute
{
    public readonly Type TutorialLogicType;

    public ReelTutorialAttribute(Type aTutorialLogicType = null)
    {
        TutorialLogicType = aTutorialLogicType;
    }
}
