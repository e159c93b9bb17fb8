/*
 * Maps two-letter Canadian province and territory codes and United States state codes, plus DC, to
 * their English or French names. Both tables are built once in the static constructor before first
 * use, and afterwards they are only read by the two lookup methods, which return null for codes
 * they do not hold.
 */
using System.Collections.Generic;

internal static class ERegion
{
  /// <summary>
  /// Keyed by the upper-case code with the default case-sensitive string comparer, so "qc" does not
  /// match "QC".
  /// </summary>
  private static Dictionary<string, string> mRegionEnglish;
  /// <summary>
  /// Holds the same 64 codes as mRegionEnglish in the same order; only the names differ where the
  /// French spelling does.
  /// </summary>
  private static Dictionary<string, string> mRegionFrench;

  /// <summary>
  /// TryGetValue avoids a KeyNotFoundException: GetRegionEnglish("NB") gives "New Brunswick" and
  /// GetRegionEnglish("XX") gives null. A null acronym still makes the dictionary throw
  /// ArgumentNullException.
  /// </summary>
  public static string GetRegionEnglish(string acronym)
  {
    string result;

    if (mRegionEnglish.TryGetValue(acronym, out result))
    {
      return result;
    }

    return null;
  }

  /// <summary>
  /// Same contract as GetRegionEnglish but on the French table: "WV" gives "Virginie-Occidentale"
  /// and an unknown code gives null, so callers must check for null before display.
  /// </summary>
  public static string GetRegionFrench(string acronym)
  {
    string result;

    if (mRegionFrench.TryGetValue(acronym, out result))
    {
      return result;
    }

    return null;
  }

  /// <summary>
  /// Runs once, before the first access to ERegion. A collection initializer calls Add, so listing
  /// one code twice makes this constructor throw, and every later use of ERegion then fails with a
  /// TypeInitializationException.
  /// </summary>
  static ERegion()
  {
    // https://en.wikipedia.org/wiki/List_of_postal_codes_of_Canada
    // https://en.wikipedia.org/wiki/List_of_state_and_territory_abbreviations_of_the_United_States

    mRegionEnglish = new Dictionary<string, string>
    {
      // Canada
      { "AB", "Alberta" },
      { "BC", "British Columbia" },
      { "MB", "Manitoba" },
      { "NB", "New Brunswick" },
      { "NL", "Newfoundland and Labrador" },
      { "NS", "Nova Scotia" },
      { "ON", "Ontario" },
      { "PE", "Prince Edward Island" },
      { "QC", "Quebec" },
      { "SK", "Saskatchewan" },
      { "NT", "Northwest Territories" },
      { "NU", "Nunavut" },
      { "YT", "Yukon Territory" },
      // USA
      { "AL", "Alabama" },
      { "AK", "Alaska" },
      { "AZ", "Arizona" },
      { "AR", "Arkansas" },
      { "CA", "California" },
      { "CO", "Colorado" },
      { "CT", "Connecticut" },
      { "DE", "Delaware" },
      { "FL", "Florida" },
      { "GA", "Georgia" },
      { "HI", "Hawaii" },

      { "ID", "Idaho" },
      { "IL", "Illinois" },
      { "IN", "Indiana" },
      { "IA", "Iowa" },
      { "KS", "Kansas" },
      { "KY", "Kentucky" },
      { "LA", "Louisiana" },
      { "ME", "Maine" },
      { "MD", "Maryland" },
      { "MA", "Massachusetts" },

      { "MI", "Michigan" },
      { "MN", "Minnesota" },
      { "MS", "Mississippi" },
      { "MO", "Missouri" },
      { "MT", "Montana" },
      { "NE", "Nebraska" },
      { "NV", "Nevada" },
      { "NH", "New Hampshire" },
      { "NJ", "New Jersey" },
      { "NM", "New Mexico" },

      { "NY", "New York" },
      { "NC", "North Carolina" },
      { "ND", "North Dakota" },
      { "OH", "Ohio" },
      { "OK", "Oklahoma" },
      { "OR", "Oregon" },
      { "PA", "Pennsylvania" },
      { "RI", "Rhode Island" },
      { "SC", "South Carolina" },
      { "SD", "South Dakota" },

      { "TN", "Tennessee" },
      { "TX", "Texas" },
      { "UT", "Utah" },
      { "VT", "Vermont" },
      { "VA", "Virginia" },
      { "WA", "Washington" },
      { "WV", "West Virginia" },
      { "WI", "Wisconsin" },
      { "WY", "Wyoming" },
      { "DC", "District of Columbia" },
    };

    // Any code added to the English table needs a matching entry here, or the French lookup
    // returns null for it while the English one succeeds.
    mRegionFrench = new Dictionary<string, string>
    {
      { "AB", "Alberta" },
      { "BC", "Colombie-Britannique" },
      { "MB", "Manitoba" },
      { "NB", "Nouveau-Brunswick" },
      { "NL", "Terre-Neuve-et-Labrador" },
      { "NS", "Nouvelle-Écosse" },
      { "ON", "Ontario" },
      { "PE", "Île-du-Prince-Édouard" },
      { "QC", "Québec" },
      { "SK", "Saskatchewan" },
      { "NT", "Territoires du Nord-Ouest" },
      { "NU", "Nunavut" },
      { "YT", "Territoire du Yukon" },
      // USA
      { "AL", "Alabama" },
      { "AK", "Alaska" },
      { "AZ", "Arizona" },
      { "AR", "Arkansas" },
      { "CA", "Californie" },
      { "CO", "Colorado" },
      { "CT", "Connecticut" },
      { "DE", "Delaware" },
      { "FL", "Floride" },
      { "GA", "Georgie" },
      { "HI", "Hawaii" },

      { "ID", "Idaho" },
      { "IL", "Illinois" },
      { "IN", "Indiana" },
      { "IA", "Iowa" },
      { "KS", "Kansas" },
      { "KY", "Kentucky" },
      { "LA", "Louisiane" },
      { "ME", "Maine" },
      { "MD", "Maryland" },
      { "MA", "Massachusetts" },

      { "MI", "Michigan" },
      { "MN", "Minnesota" },
      { "MS", "Mississippi" },
      { "MO", "Missouri" },
      { "MT", "Montana" },
      { "NE", "Nebraska" },
      { "NV", "Nevada" },
      { "NH", "New Hampshire" },
      { "NJ", "New Jersey" },
      { "NM", "Nouveau-Mexique" },

      { "NY", "New York" },
      { "NC", "Caroline du Nord" },
      { "ND", "Dakota du Nord" },
      { "OH", "Ohio" },
      { "OK", "Oklahoma" },
      { "OR", "Oregon" },
      { "PA", "Pennsylvanie" },
      { "RI", "Rhode Island" },
      { "SC", "Caroline du Sud" },
      { "SD", "Dakota du Sud" },

      { "TN", "Tennessee" },
      { "TX", "Texas" },
      { "UT", "Utah" },
      { "VT", "Vermont" },
      { "VA", "Virginie" },
      { "WA", "Washington" },
      { "WV", "Virginie-Occidentale" },
      { "WI", "Wisconsin" },
      { "WY", "Wyoming" },
      { "DC", "District de Columbia" },
    };
  }
}
