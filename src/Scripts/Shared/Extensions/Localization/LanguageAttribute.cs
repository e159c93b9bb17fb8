using UnityEngine;
using System;
using System.Globalization;

/// <summary>
/// Attribute pairing a culture code with a Unity SystemLanguage and a CultureInfo built from that
/// code.
/// </summary>
public class LanguageAttribute : Attribute
{
  private const string SPACE_CHARACTER_TO_REPLACE = "\u00A0";

  private string mFullCode;
  private string mShortCode;
  private SystemLanguage mSystemLanguage;
  private CultureInfo mCultureInfo;

  /// <summary>
  /// The culture is built here, so an unknown code throws as soon as the attribute is instantiated.
  /// </summary>
  public LanguageAttribute(string aFullCode, SystemLanguage aSystemLanguage)
  {
    mFullCode = aFullCode;
    mSystemLanguage = aSystemLanguage;

    CreateCultureInfo();
  }

  /// <summary>
  /// First two characters of the full code, cached after the first read. For example, "fr-CA" gives
  /// "fr". A code shorter than two characters throws.
  /// </summary>
  public string ShortCode
  {
    get
    {
      if (string.IsNullOrEmpty(mShortCode))
      {
        mShortCode = mFullCode.Substring(0, 2);
      }

      return mShortCode;
    }
  }

  public string FullCode
  {
    get
    {
      return mFullCode;
    }
  }

  /**
   * This could not be 'SystemLanguage', because it's already used with an extension method ...
   * This would cause a conflict. It could not be 'ELanguage' because the name already exists
   * because of our enum ...
   *
   * They had to phrase it 'Unity'.
   **/
  public SystemLanguage UnitySystemLanguage
  {
    get
    {
      return mSystemLanguage;
    }
  }

  public CultureInfo CultureInfo
  {
    get
    {
      return mCultureInfo;
    }
  }

  private void CreateCultureInfo()
  {
    mCultureInfo = CultureInfo.CreateSpecificCulture(mFullCode);

    // A culture that groups thousands with a no-break space gets a plain space instead, so 1234567
    // shows as "1 234 567" with U+0020. This works because CreateSpecificCulture returns a
    // writable culture.
    if (mCultureInfo.NumberFormat.NumberGroupSeparator == SPACE_CHARACTER_TO_REPLACE)
    {
      mCultureInfo.NumberFormat.NumberGroupSeparator = SPACE_CHARACTER_TO_REPLACE.Replace("\u00A0", " ");
    }
  }
}
