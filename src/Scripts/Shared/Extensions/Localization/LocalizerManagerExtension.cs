/*
 * Stores the loader's available language list by reference and returns it from any
 * ILocalizerManager; the list is null until UpdateAvailableLanguageList runs.
 */
using System.Collections.Generic;
using UnityEngine;
using allalor.localization.driver;

public static class LocalizerManagerExtension
{
	private static List<ELanguage> mAvailableLanguageList;

	public static List<ELanguage> GetAvailableLanguageList(this ILocalizerManager aManager)
	{
		return mAvailableLanguageList;
	}

	public static void UpdateAvailableLanguageList(List<ELanguage> aAvailableLanguageList)
	{
		mAvailableLanguageList = aAvailableLanguageList;
	}
}
