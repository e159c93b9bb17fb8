/*
 * Attribute that tags a modifier class with its reel category, game modifier kind, animation name
 * and tutorial name, all passed in through the constructor.
 */
using System;

/// <summary>
/// Declares that a modifier class is associated with a specific modifier type.
/// </summary>
public class MatchModifierTypeAttribute : Attribute
{
    /// <summary>
    /// The default value of this byte enum is time (0), not none.
    /// </summary>
    public enum EGameModifierType : byte
    {
        time = 0,
        score = 1,
        joker = 2,
        superJoker = 3,
        bomb = 4,
        timeadd = 5,
        timestop = 6,
        timemin = 7,
        blocker = 8,
        none = 9,
    }

    public enum EReelModifierType : byte
    {
        matchType = 0,
        bonus = 1,
        penalty = 2,
    }

    public EReelModifierType ModifierType;
	public EGameModifierType GameModType;

    /// <summary>
    /// The constructor never sets this, so it keeps this path unless overridden with a named
    /// argument.
    /// </summary>
    public string StateAnimPath = "MultiSprite/Slingo_Anim_VFX/Anims";
    public string StateAnimName = string.Empty;
    public string TutorialName = string.Empty;
	
	public MatchModifierTypeAttribute(string animName, EReelModifierType reelModifier, EGameModifierType gameModifier, string tutorialName)
	{
		StateAnimName = animName;
		ModifierType = reelModifier;
		GameModType = gameModifier;
		TutorialName = tutorialName;
	}
}
