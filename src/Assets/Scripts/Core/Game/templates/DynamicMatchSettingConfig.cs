/*
 * Describes match modifier settings in stages. DynamicMatchSettingConfig holds an integer
 * matchSentIncrement and an ordered list of MatchSettingConfig stages, and each stage bundles a
 * challenge, a positive and a negative modifier template. Challenge templates hold five double
 * weights plus lists of pattern blocker and void cell names. Positive and negative templates share
 * one shape: points, time and special weights, weighted special modifiers, and level-keyed boost
 * weights. Every class here only stores values and prints them.
 */
using System;
using com.garrarel.snowstorm.template;
using System.Collections.Generic;
using FullSerializer;

namespace com.garrarel.slingo.templates
{
	[Serializable]
	public class DynamicMatchSettingConfig : Template
	{
		public int matchSentIncrement;
		public List<MatchSettingConfig> stages;

		public override string ToString ()
		{
			// This calls stages.ToString() directly, so stages must be non-null whenever the
			// config is logged.
			return  "[DynamicMatchConfig matchSentIncrement=\"" + matchSentIncrement +
			"\", stages=\"" + stages.ToString () + "\"]";
		}
	}


	/// <summary>
	/// Also a Template itself, though in this file it appears only as an element of the stages
	/// list.
	/// </summary>
	[Serializable]
	public class MatchSettingConfig : Template
	{
		public ModifierChallengeTemplate challenge;
		public ModifierPositiveTemplate positive;
		public ModifierNegativeTemplate negative;

		public override string ToString ()
		{
			return "[MatchSettingConfig challenge=\"" + challenge + "\", positive=\"" + positive + "\", negative=\"" + negative + "\"]";
		}
	}

	[Serializable]
	public class ModifierBoostTemplate
	{
		public int level;
		/// <summary>
		/// A double, so a level's weight can be fractional.
		/// </summary>
		public double weight;

		public override string ToString ()
		{
			return "[ModifierBoostTemplate level=\""+ level + "\", weight=\"" + weight + "\"]";
		}
	}

	[Serializable]
	public class ModifierChallengeTemplate
	{
		public double challenge_Normal;
		public double challenge_ReelRespin;
		public double challenge_BlockerPenalty;
		public double challenge_PatternBlocker;
		public double challenge_VoidCells;
		/// <summary>
		/// Plain string lists, stored alongside the five weights above and printed with them.
		/// </summary>
		public List<string> patternBlockers;
		public List<string> voidCells;

		public override string ToString ()
		{
			return "[ModifierChallengeTemplate challenge_Normal=\"" + challenge_Normal + "\", challenge_ReelRespin=\"" + challenge_ReelRespin + "\", challenge_BlockerPenalty=\"" + challenge_BlockerPenalty + "\", challenge_PatternBlocker=\"" + challenge_PatternBlocker + "\", challenge_VoidCells=\"" + challenge_VoidCells + "\", patternBlockers=\"" + patternBlockers + "\", voidCells=\"" + voidCells + "\"]";
		}
	}

	[Serializable]
	public class ModifierNegativeTemplate
	{
		public double modifier_Points;
		public double modifier_Time;
		public double modifier_Special;
		public List<ModifierSpecialTemplate> specialModifier;
		public List<ModifierBoostTemplate> boost;

		public override string ToString ()
		{
			return "[ModifierNegativeTemplate modifier_Points=\"" + modifier_Points + "\", modifier_Time=\"" + modifier_Time + "\", modifier_Special=\"" + modifier_Special + "\", specialModifier=\"" + specialModifier + "\", boost=\"" + boost + "\"]";
		}
	}

	/// <summary>
	/// Has exactly the same fields as ModifierNegativeTemplate but is a separate type, so a change
	/// to one shape must be repeated in the other to keep them aligned.
	/// </summary>
	[Serializable]
	public class ModifierPositiveTemplate
	{
		public double modifier_Points;
		public double modifier_Time;
		public double modifier_Special;
		public List<ModifierSpecialTemplate> specialModifier;
		public List<ModifierBoostTemplate> boost;

		public override string ToString ()
		{
			return "[ModifierPositiveTemplate modifier_Points=\"" + modifier_Points + "\", modifier_Time=\"" + modifier_Time + "\", modifier_Special=\"" + modifier_Special + "\", specialModifier=\"" + specialModifier + "\", boost=\"" + boost + "\"]";
		}
	}

	[Serializable]
	public class ModifierSpecialTemplate
	{
		/// <summary>
		/// Names a special modifier by string and pairs it with a double weight.
		/// </summary>
		public string modifier;
		public double weight;

		public override string ToString ()
		{
			return "[ModifierSpecialTemplate modifier=\"" + modifier + "\", weight=\"" + weight + "\"]";
		}
	}
}
