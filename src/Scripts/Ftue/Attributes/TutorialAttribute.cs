/*
 * Links an enum value to the tutorial class FtueModule instantiates.
 */
using System;

public class TutorialAttribute : Attribute
{
    public readonly Type TutorialLogicType;

    public TutorialAttribute(Type aTutorialLogicType)
    {
        TutorialLogicType = aTutorialLogicType;
    }
}
