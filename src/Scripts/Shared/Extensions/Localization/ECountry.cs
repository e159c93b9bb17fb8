/*
 * Maps two-letter country codes to country names in English or in French, using two lookup tables
 * that the static constructor fills before any member of the class is first used. Both getters
 * work the same way: an exact, case-sensitive key lookup that returns the name, or null for an
 * unknown code. The two tables hold the same codes in the same order, so a code found in one is
 * found in the other.
 */
using System.Collections.Generic;

internal static class ECountry
{
  /// <summary>
  /// Keys are upper-case codes with the default string comparer, so "fr" does not match "FR".
  /// </summary>
  private static Dictionary<string, string> mCountryEnglish;
  private static Dictionary<string, string> mCountryFrench;

  /// <summary>
  /// For example, "DE" gives "Germany", while "de" or "XX" give null. A null acronym makes
  /// TryGetValue throw ArgumentNullException instead of returning null.
  /// </summary>
  public static string GetCountryEnglish(string acronym)
  {
    string result;

    if (mCountryEnglish.TryGetValue(acronym, out result))
    {
      return result;
    }

    // An unknown code gives null, not an empty string or the code itself, so callers have to check
    // the result.
    return null;
  }

  public static string GetCountryFrench(string acronym)
  {
    string result;

    // This is the same lookup on the French table, so "DE" gives "Allemagne".
    if (mCountryFrench.TryGetValue(acronym, out result))
    {
      return result;
    }

    return null;
  }

  /// <summary>
  /// Runs once, before the first call to either getter. A code added to only one table makes the
  /// two getters disagree on which codes exist.
  /// </summary>
  static ECountry()
  {
    // https://en.wikipedia.org/wiki/ISO_3166-1_alpha-2

    mCountryEnglish = new Dictionary<string, string>
    {
      { "CA", "Canada" },
      { "US", "United States" },
      { "MX", "Mexico" },
      { "GB", "United Kingdom" },
      { "IE", "Ireland" },
      { "FR", "France" },
      { "BE", "Belgium" },
      { "CH", "Switzerland" },
      { "LU", "Luxembourg" },
      { "DE", "Germany" },
      { "AT", "Austria" },
      { "NL", "Netherlands" },
      { "ES", "Spain" },
      { "PT", "Portugal" },
      { "IT", "Italy" },
      { "GR", "Greece" },
      { "DK", "Denmark" },
      { "NO", "Norway" },
      { "SE", "Sweden" },
      { "FI", "Finland" },
      { "IS", "Iceland" },
      { "PL", "Poland" },
      { "CZ", "Czech Republic" },
      { "HU", "Hungary" },
      { "RO", "Romania" },
      { "RU", "Russia" },
      { "UA", "Ukraine" },
      { "TR", "Turkey" },
      { "IL", "Israel" },
      { "EG", "Egypt" },
      { "MA", "Morocco" },
      { "DZ", "Algeria" },
      { "TN", "Tunisia" },
      { "SN", "Senegal" },
      { "CI", "Ivory Coast" },
      { "ZA", "South Africa" },
      { "NG", "Nigeria" },
      { "BR", "Brazil" },
      { "AR", "Argentina" },
      { "CL", "Chile" },
      { "CO", "Colombia" },
      { "PE", "Peru" },
      { "HT", "Haiti" },
      { "JM", "Jamaica" },
      { "CU", "Cuba" },
      { "IN", "India" },
      { "CN", "China" },
      { "JP", "Japan" },
      { "KR", "South Korea" },
      { "PH", "Philippines" },
      { "VN", "Vietnam" },
      { "TH", "Thailand" },
      { "AU", "Australia" },
      { "NZ", "New Zealand" },
    };

    // Same keys, in the same order, as the English table, with the French names, accents included.
    mCountryFrench = new Dictionary<string, string>
    {
      { "CA", "Canada" },
      { "US", "États-Unis" },
      { "MX", "Mexique" },
      { "GB", "Royaume-Uni" },
      { "IE", "Irlande" },
      { "FR", "France" },
      { "BE", "Belgique" },
      { "CH", "Suisse" },
      { "LU", "Luxembourg" },
      { "DE", "Allemagne" },
      { "AT", "Autriche" },
      { "NL", "Pays-Bas" },
      { "ES", "Espagne" },
      { "PT", "Portugal" },
      { "IT", "Italie" },
      { "GR", "Grèce" },
      { "DK", "Danemark" },
      { "NO", "Norvège" },
      { "SE", "Suède" },
      { "FI", "Finlande" },
      { "IS", "Islande" },
      { "PL", "Pologne" },
      { "CZ", "République tchèque" },
      { "HU", "Hongrie" },
      { "RO", "Roumanie" },
      { "RU", "Russie" },
      { "UA", "Ukraine" },
      { "TR", "Turquie" },
      { "IL", "Israël" },
      { "EG", "Égypte" },
      { "MA", "Maroc" },
      { "DZ", "Algérie" },
      { "TN", "Tunisie" },
      { "SN", "Sénégal" },
      { "CI", "Côte d'Ivoire" },
      { "ZA", "Afrique du Sud" },
      { "NG", "Nigeria" },
      { "BR", "Brésil" },
      { "AR", "Argentine" },
      { "CL", "Chili" },
      { "CO", "Colombie" },
      { "PE", "Pérou" },
      { "HT", "Haïti" },
      { "JM", "Jamaïque" },
      { "CU", "Cuba" },
      { "IN", "Inde" },
      { "CN", "Chine" },
      { "JP", "Japon" },
      { "KR", "Corée du Sud" },
      { "PH", "Philippines" },
      { "VN", "Viêt Nam" },
      { "TH", "Thaïlande" },
      { "AU", "Australie" },
      { "NZ", "Nouvelle-Zélande" },
    };
  }
}
