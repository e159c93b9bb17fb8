/*
 * Attribute holding a resource path and prefab name for a tutorial bubble.
 */
using System;

public class TutorialBubbleAttribute : Attribute
{
	public readonly string Path;
	public readonly string Name;

	public TutorialBubbleAttribute(string aPath, string aName)
	{
        Path = aPath;
        Name = aName;
    }
}
