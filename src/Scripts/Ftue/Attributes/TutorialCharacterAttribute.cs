/*
 * Attribute giving each tutorial character a prefab path and name; FtueModule preloads each one
 * into the popup pool.
 */
using System;

public class TutorialCharacterAttribute : Attribute
{
	public readonly string CharacterPath;
	public readonly string CharacterName;

	public TutorialCharacterAttribute(string aCharacterPath, string aCharacterName)
	{
        CharacterPath = aCharacterPath;
        CharacterName = aCharacterName;
    }
}
