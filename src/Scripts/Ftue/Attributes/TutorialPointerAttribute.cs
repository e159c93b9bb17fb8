/*
 * Attribute holding a resource path and prefab name for a tutorial hand pointer.
 */
using System;

public class TutorialPointerAttribute : Attribute
{
	public readonly string HandPath;
	public readonly string HandName;

	public TutorialPointerAttribute(string aHandPath, string aHandName)
	{
        HandPath = aHandPath;
        HandName = aHandName;
    }
}
