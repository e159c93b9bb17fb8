/*
 * On Awake, reads the LocalizationConfiguration on the same GameObject and sets up the shared
 * LocalizerManager with the chosen language and the formatting culture. It then loads text either
 * from bytes, as one combined file or section by section, or from JSON. JSON loading reads the
 * language that ChangeLanguage set, so initialization has to come first.
 */
using UnityEngine;
using BelmeZa;

using System.Collections.Generic;

/// <summary>
/// RequireComponent makes Unity add a LocalizationConfiguration along with this component, which is
/// why Awake expects to find one.
/// </summary>
[RequireComponent(typeof(LocalizationConfiguration))]
public class LocalizationLoader : UnityBehaviour
{
  private LocalizationConfiguration mConfiguration;

  private void Awake()
  {
    mConfiguration = GetComponent<LocalizationConfiguration>();

    if (mConfiguration == null)
    {
      Logger.Log(ELogCategory.Localization, "LocalizationConfiguration was not found.", ELogLevel.Error, true);
      return;
    }

    ValidateConfigurationData();

    // In JSON mode, ChangeLanguage runs here while the manager has not yet switched to JSON, so no
    // map is loaded at this point; LoadJSONSections below loads the map for that same active
    // language.
    InitializeLocalizationManager();

    if (mConfiguration.m_IsUsingBytes)
    {
      if (mConfiguration.m_IsLoadingAllSections)
      {
        LoadAllSections();
      }
      else
      {
        LoadSpecificSections();
      }
    }
    else
    {
      LoadJSONSections();
    }
  }

  private void ValidateConfigurationData()
  {
  }

  private void InitializeLocalizationManager()
  {
    var defaultLanguage = GetDefaultLanguage();

    LocalizerManager.Instance.Init(mConfiguration.m_BaseLocalizationPath);
    LocalizerManager.Instance.ChangeLanguage(defaultLanguage);

    // From here on, number and currency formatting in LocalizationUtil follows this language.
    LocalizationUtil.SetActiveCultureInfo(defaultLanguage);

    LocalizerManagerExtension.UpdateAvailableLanguageList(mConfiguration.m_AvailableLanguages);
  }

  private ELanguage GetDefaultLanguage()
  {
    // We always want to return a value even if we want it to match the environment settings.
    var defaultLanguage = mConfiguration.m_DefaultLanguage;

    // If set, we want to get the device language settings.
    if (mConfiguration.m_UseEnvironmentLanguage)
    {
      var deviceSystemLanguage = Application.systemLanguage;

      // 'GetValues' do not exist in the Generics version. So, I have to make
      // do without it ...
      System.Array values = System.Enum.GetValues(typeof(ELanguage));
      // Enum values are scanned in declaration order, and the first one whose ToSystemLanguage
      // equals the device language wins; if none matches, or the environment option is off, the
      // configured default is kept.
      foreach (ELanguage language in values)
      {
        // If environment language is handled by the game, we return its value.
        // Otherwise, we stay with our default value previously set.
        if (language.ToSystemLanguage() == deviceSystemLanguage)
        {
          defaultLanguage = language;
          break;
        }
      }
    }

		return defaultLanguage;
  }

	private void LoadAllSections()
	{
		bool isLocalizationSuccess = LocalizerManager.Instance.LoadAllSection(mConfiguration.m_AllSectionsFileName);

		if (!isLocalizationSuccess)
		{
      Logger.Log(ELogCategory.Localization, "Failed to load the Localization Sections file '" + mConfiguration.m_AllSectionsFileName + "'.", ELogLevel.Error, false);
      return;
    }
	}

	private void LoadSpecificSections()
	{
		if (mConfiguration.m_LocalizationSections == null)
		{
			Logger.Log(ELogCategory.Localization, "No custom Localization Sections was provided.", ELogLevel.Error, false);
			return;
		}

		List<string> localizationSectionCollection = mConfiguration.m_LocalizationSections.Collection;
		// An empty list is treated as a configuration error, and nothing is loaded.
		if (localizationSectionCollection.Count == 0)
		{
      Logger.Log(ELogCategory.Localization, "No custom Localization Sections was provided.", ELogLevel.Error, true);
      return;
    }

    int sectionCount = localizationSectionCollection.Count;
		for (int i = 0; i < sectionCount; ++i)
		{
			// A failed section is logged and the loop moves on, so one missing section does not
			// stop the others from loading.
			bool isloaded = LocalizerManager.Instance.LoadSection(localizationSectionCollection[i]);
			if (!isloaded)
			{
        Logger.Log(ELogCategory.Localization, "Failed to load the Localization Section '" + localizationSectionCollection[i] + "'.", ELogLevel.Error, true);
      }
		}
	}

  private void LoadJSONSections()
  {
    LocalizerManager.Instance.LoadJson();
  }
}
