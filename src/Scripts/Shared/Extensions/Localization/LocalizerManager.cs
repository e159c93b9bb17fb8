using System;
using System.Collections.Generic;
using Facebook.MiniJSON;

using UnityEngine;
using allalor.localization.driver;

// DON'T REMOVE THIS '#pragma' STATEMENT!
// This permits the correct call to 'Dispose()' method to release C++ resources.
//
#pragma warning disable 0114

/**
 *
 * THIS IS A WORKAROUND
 *
 * Since the 'Language' property is not virtual, it cannot be overriden.
 *
 * Also, because of the way the C++ parser is implemented, the plugin classes/methods signatures
 * are altered by removing all whitespaces, which causes all classes/methods to be considered
 * equal, bypassing the 'base.Language = value' method call and leading to a stack overflow.
 *
 * WORKAROUND: I hide the base implementation, so I can control it on the C# side.
 **/
public class LocalizerManager : allalor.localization.driver.LocalizerManager, ILocalizerManager
{
  /// <summary>
  /// Prefixes added while the localization check is on: "#" marks a looked-up string, "@" marks a
  /// result equal to its own id.
  /// </summary>
  private const string VALID_STRING_CHAR = "#";
  private const string HARDCODED_STRING_CHAR = "@";

  /// <summary>
  /// Created on the first read of Instance and reused afterwards.
  /// </summary>
  private static ILocalizerManager mInstance;

  private bool mIsLocalizationCheckActive;
  private bool mIsUsingJson;

  // The value will be a dictionary of string id + text.
  private Dictionary<ELanguage, Dictionary<string, LocalizationJsonSection>> mJsonLocalizationMap;

  private ELanguage mActiveLanguage;

  #region EVENT DISPATCHER VARIABLES
  public event System.Action OnActiveLanguageChanged;
  #endregion // EVENT DISPATCHER VARIABLES

  public LocalizerManager()
  {
  }

  public void SetLocalizationCheck(bool aIsActive)
  {
    mIsLocalizationCheckActive = aIsActive;
  }

  /// <summary>
  /// mActiveLanguage is set first because AddJsonLanguageMap checks it. Setting Language last
  /// raises OnActiveLanguageChanged after the JSON for the new language is loaded.
  /// </summary>
  public void ChangeLanguage(ELanguage aLanguage)
  {
    mActiveLanguage = aLanguage;
    AddJsonLanguageMap(mActiveLanguage);

    Language = ELanguageExtensions.ToShortCode(mActiveLanguage);
  }

  /// <summary>
  /// Discards any earlier JSON maps and loads the active language, so call it after ChangeLanguage
  /// has set that language.
  /// </summary>
  public void LoadJson()
  {
    mIsUsingJson = true;
    mJsonLocalizationMap = new Dictionary<ELanguage, Dictionary<string, LocalizationJsonSection>>();

    AddJsonLanguageMap(mActiveLanguage);
  }

  private void AddJsonLanguageMap(ELanguage aLanguage)
  {
    // Before LoadJson this does nothing, so language changes in byte mode never touch Resources.
    if (!mIsUsingJson)
    {
      return;
    }

    // If we already loaded the JSON map, no need to do it twice.
    if (mJsonLocalizationMap.ContainsKey(mActiveLanguage))
    {
      return;
    }

    // New JSON map for the new language.
    Dictionary<string, LocalizationJsonSection> jsonMap = new Dictionary<string, LocalizationJsonSection>();

    var shortCode = ELanguageExtensions.ToShortCode(aLanguage);
    // For example, resource path "Localization" and short code "fr" give "Localization/fr/fr".
    var path = string.Format("{0}/{1}/{2}", m_ResourcePath, shortCode, shortCode);
    // A missing asset makes Resources.Load return null, and reading .text on the next line throws.
    var textAsset = (TextAsset)Resources.Load(path);

    // Top-level keys are section names and each value is that section's id-to-text object. A
    // non-object value reaches the section constructor as null.
    var rawJson = Json.Deserialize(textAsset.text) as Dictionary<string, System.Object>;
    foreach (var key in rawJson.Keys)
    {
      LocalizationJsonSection localizationJsonSection = new LocalizationJsonSection(rawJson[key] as Dictionary<string, System.Object>);

      jsonMap.Add(key, localizationJsonSection);
    }

    // Stored only after every section parses, so a throw leaves this language absent and a later
    // call retries the load.
    mJsonLocalizationMap.Add(aLanguage, jsonMap);
  }

  private void RaiseActiveLanguageChanged()
  {
    if (OnActiveLanguageChanged != null)
    {
      OnActiveLanguageChanged();
    }
  }

  public static ILocalizerManager Instance
  {
    get
    {
      if (mInstance == null)
      {
        mInstance = new LocalizerManager();
      }

      return mInstance;
    }
  }

  /// <summary>
  ///The active language.
  /// </summary>
  public new string Language
  {
    get
    {
      return base.Language;
    }

    set
    {
      // The base value is set before the event is raised, so listeners reading Language see the
      // new value.
      base.Language = value;
      RaiseActiveLanguageChanged();
    }
  }

  /// <summary>
  /// Gets the value of the requested string from the given section and string Guid.
  /// </summary>
  /// <param name="localizationId">Localization id.</param>
  public new string GetString(allalor.localization.driver.messaging.LocalizationId localizationId)
  {
    // In JSON mode the driver is never consulted for this overload.
    if (mIsUsingJson)
    {
      return GetJsonString(localizationId.sectionName, localizationId.stringGuid);
    }

    if (mIsLocalizationCheckActive)
    {
      var stringResult = base.GetString(localizationId);

      // We don't need to know if the string is hardcoded or not, because it's not in a
      // JSON file and therefore don't need to be sent to the website.
      return VALID_STRING_CHAR + stringResult;
    }

    return base.GetString(localizationId);
  }

	/// <summary>
	/// Gets the value of the requested string from the given section and resource Id.
	/// </summary>
	/// <param name="sectionName">Section name.</param>
	/// <param name="resourceId">Resource identifier.</param>
	public new string GetString(string sectionName, long resourceId)
	{
    if (mIsLocalizationCheckActive)
    {
      var stringResult = base.GetString(sectionName, resourceId);

      // We don't need to know if the string is hardcoded or not, because it's not in a
      // JSON file and therefore don't need to be sent to the website.
      return VALID_STRING_CHAR + stringResult;
    }

    return base.GetString(sectionName, resourceId);
	}

  /// <summary>
  /// Gets the value of the requested string from the given section and string Guid.
  /// </summary>
  /// <param name="sectionName">Section name.</param>
  /// <param name="stringGuid">String Guid.</param>
  public new string GetString(string sectionName, string stringGuid)
  {
    if (mIsUsingJson)
    {
      return GetJsonString(sectionName, stringGuid);
    }

    if (mIsLocalizationCheckActive)
    {
      var stringResult = base.GetString(sectionName, stringGuid);
      // A driver result equal to the guid is treated as untranslated, e.g. "welcome_title" becomes
      // "@welcome_title".
      var isHardcodedString = (stringResult == stringGuid);

      if (isHardcodedString)
      {
        return HARDCODED_STRING_CHAR + stringResult;
      }
      else
      {
        return VALID_STRING_CHAR + stringResult;
      }
    }

    return base.GetString(sectionName, stringGuid);
  }

  private string GetJsonString(string aSectionName, string aStringGuid)
  {
    // Throws KeyNotFoundException if the active language's JSON was never loaded. ChangeLanguage
    // after LoadJson always loads it.
    var stringMap = mJsonLocalizationMap[mActiveLanguage];

    LocalizationJsonSection localizationJsonSection;
    // An unknown section returns the guid itself, with "#" added while the check is on.
    if (!stringMap.TryGetValue(aSectionName, out localizationJsonSection))
    {
      if (mIsLocalizationCheckActive)
      {
        return VALID_STRING_CHAR + aStringGuid;
      }
      else
      {
        return aStringGuid;
      }
    }

    if (mIsLocalizationCheckActive)
    {
      return VALID_STRING_CHAR + localizationJsonSection.GetString(aStringGuid);
    }
    else
    {
      return localizationJsonSection.GetString(aStringGuid);
    }
  }
}
