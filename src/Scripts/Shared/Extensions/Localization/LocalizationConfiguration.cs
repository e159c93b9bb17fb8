using BelmeZa;
using System.Collections.Generic;

[System.Serializable]
public class LocalizationConfiguration : UnityBehaviour
{
	/// <summary>
	/// When true, LocalizationLoader uses the section loading paths; when false, it loads JSON.
	/// </summary>
	public bool m_IsUsingBytes;
	public LocalizationSections m_LocalizationSections;

	public List<ELanguage> m_AvailableLanguages;

	// Most of the time we want to set the language it is currently set on the system. 
	// (and iOS and Android handles parsed language files) 
	public bool m_UseEnvironmentLanguage;
	public ELanguage m_DefaultLanguage;

	public string m_BaseLocalizationPath = "Localization";

	// If this is true, then all the sections will be load from one file and there will
	// no specific logic about which sections is going to get loaded.
	public bool m_IsLoadingAllSections = true;
	public string m_AllSectionsFileName = "localization_section";

  /// <summary>
  /// Keeps the list non-null so consumers of the available languages never get null from this
  /// component.
  /// </summary>
  private void Awake()
	{
		if (m_AvailableLanguages == null)
			m_AvailableLanguages = new List<ELanguage>();	
	}

	/// <summary>
	/// Only changes the field. No language switch happens here; the loader reads this value in its
	/// own Awake.
	/// </summary>
	public void UpdateDefaultLanguage(ELanguage aDefaultLanguage)
	{
		m_DefaultLanguage = aDefaultLanguage;
	}
}
