using UnityEngine;
using System;

/// <summary>
/// Unity serializes enum fields by integer value, so keep these numbers fixed.
/// </summary>
[Serializable]
public enum ELanguage
{
    //Do not change this order (related to the path in a folder)

    [LanguageAttribute("en-CA", SystemLanguage.English)]
	English = 0,
    [LanguageAttribute("fr-CA", SystemLanguage.French)]
	French = 1,
}
