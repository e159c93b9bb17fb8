/*
 * Defines a ScriptableObject holding an editable list of localization section names, a set of
 * string constants naming those sections, and extension methods that turn an ELanguage value into
 * codes, a Unity SystemLanguage or a CultureInfo. Each extension reads the LanguageAttribute
 * attached to the enum value and returns one of its properties. The section constants are passed
 * as sectionName in localization ids, as the string id classes do.
 */
using System.Collections.Generic;
using ObreVik;
using UnityEngine;

/// <summary>
/// LocalizationSections.
/// </summary>
public class LocalizationSections : ScriptableObject
{
	
	
	#region Members
	/// <summary>
	/// Serialized so the list is edited and stored with the asset.
	/// </summary>
	[SerializeField]
	private List<string> m_LocalizationSections = new List<string>();
	
	// ////////////////////////////////////////////////////////////
	// Getters & Setters
	// ////////////////////////////////////////////////////////////

	public List<string> Collection {
		// Returns the list itself, so callers can change the asset's contents through it.
		get { return m_LocalizationSections; }
	}
	#endregion
	
}
	

/// <summary>
/// Each value is a section name placed into a LocalizationId.
/// </summary>
public class ELocalizationSection {
	
	public static readonly string LOADINGPHRASES = "loadingphrases";
	public static readonly string PROFILE = "profile";
	public static readonly string CAMPAIGN = "campaign";
	public static readonly string POWERUPS = "powerups";
	public static readonly string FTUE = "ftue";
	public static readonly string LOBBY = "lobby";
	public static readonly string TITLESCREEN = "titlescreen";
	public static readonly string PAUSE = "pause";
	public static readonly string MATCHSETTINGS = "matchsettings";
	public static readonly string MAINMENU = "mainmenu";
	public static readonly string SETTINGS = "settings";
	public static readonly string INGAME = "ingame";
	public static readonly string SENDINGMATCH = "sendingmatch";
	public static readonly string LEADERBOARD = "leaderboard";
	public static readonly string GENERAL = "general";
	public static readonly string EMAILSIGNIN = "emailsignin";
	public static readonly string POPUP = "popup";
	public static readonly string HOWTOPLAY = "howtoplay";
	public static readonly string VANITY = "vanity";
	public static readonly string ABOUT = "about";
	public static readonly string RESULTSCREEN = "resultscreen";
	public static readonly string FRIENDSELECTION = "friendselection";
	public static readonly string SHOP = "shop";
	public static readonly string OPTIONS = "options";
	public static readonly string WELCOME = "welcome";
	public static readonly string REWARDAD = "rewardad";
}

public static class ELanguageExtensions {
	
	public static string ToShortCode(this ELanguage aValue) {
		
		// Looks up the LanguageAttribute on this enum value; the other three methods do the same
		// lookup and differ only in the property they return.
		LanguageAttribute langAttribute = aValue.GetAttribute<LanguageAttribute>();
		return langAttribute.ShortCode;
	}

	public static string ToFullCode(this ELanguage aValue) {

		LanguageAttribute langAttribute = aValue.GetAttribute<LanguageAttribute>();
		return langAttribute.FullCode;
	}

	public static SystemLanguage ToSystemLanguage(this ELanguage aValue) {
		
		LanguageAttribute langAttribute = aValue.GetAttribute<LanguageAttribute>();
		return langAttribute.UnitySystemLanguage;
	}

	public static System.Globalization.CultureInfo ToCultureInfo(this ELanguage aValue) {
		
		LanguageAttribute langAttribute = aValue.GetAttribute<LanguageAttribute>();
		return langAttribute.CultureInfo;
	}


}
