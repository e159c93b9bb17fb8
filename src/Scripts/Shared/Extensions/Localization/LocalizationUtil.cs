/*
 * Formats numbers, currency and leaderboard ranks with the culture chosen by SetActiveCultureInfo,
 * which the loader calls at startup.
 */
using System.Globalization;
using UnityEngine;

public static class LocalizationUtil
{
  /// <summary>
  /// Stays null until SetActiveCultureInfo runs; ToString with a null provider falls back to the
  /// current thread culture.
  /// </summary>
  private static CultureInfo mActiveCultureInfo;

  public static void SetActiveCultureInfo(ELanguage aLanguage)
  {
    mActiveCultureInfo = ELanguageExtensions.ToCultureInfo(aLanguage);
  }

  public static string Format(this int aValue)
  {
    return aValue.ToString("n0", mActiveCultureInfo);
  }

  public static string Format(this long aValue)
  {
    return aValue.ToString("n0", mActiveCultureInfo);
  }

  /// <summary>
  /// The format is "n" plus the decimal count, so 1234.5f with aDecimalCount 2 uses "n2" and gives
  /// 1,234.50 under a culture with comma grouping and a dot for decimals.
  /// </summary>
  public static string Format(this float aValue, int aDecimalCount = 0)
  {
    return aValue.ToString("n" + aDecimalCount, mActiveCultureInfo);
  }

  public static string FormatCurrency(this float aValue, int aDecimalCount = 0)
  {
    return aValue.ToString("C" + aDecimalCount, mActiveCultureInfo);
  }

  public static string FormatCurrency(this decimal aValue, int aDecimalCount = 0)
  {
    return aValue.ToString("C" + aDecimalCount, mActiveCultureInfo);
  }

  public static string FormatRank(int number)
  {
    var rankText = string.Empty;
    var lastDigit = number % 10; // The number's last digit
    // Dividing by 10 and taking Floor gives the tens digit. For 112 this is 11 % 10 = 1, so 111 to
    // 113 take the generic suffix just like 11 to 13. For 121 the tens digit is 2, so it falls
    // through to the switch.
    var penultimateDigit = (int)System.Math.Floor((decimal)number / 10) % 10; // The second to last digit of the number

    // 1st
    if (number == 1)
    {
      rankText = ELeaderboardStringId.GetString(ELeaderboardStringId.LEADERBOARD_FIELD_POSITION1ST);
    }
    // 10 - 19
    else if (penultimateDigit == 1)
    {
      rankText = ELeaderboardStringId.GetString(ELeaderboardStringId.LEADERBOARD_FIELD_POSITION4NDANDUP);
    }
    else
    {
      switch (lastDigit)
      {
        case 1:
          rankText = ELeaderboardStringId.GetString(ELeaderboardStringId.LEADERBOARD_FIELD_POSITION21F);
          break;

        case 2:
          rankText = ELeaderboardStringId.GetString(ELeaderboardStringId.LEADERBOARD_FIELD_POSITION2ND);
          break;

        case 3:
          rankText = ELeaderboardStringId.GetString(ELeaderboardStringId.LEADERBOARD_FIELD_POSITION3RD);
          break;

        default:
          rankText = ELeaderboardStringId.GetString(ELeaderboardStringId.LEADERBOARD_FIELD_POSITION4NDANDUP);
          break;
      }
    }

    // The number goes through Format(int), so it gets the active culture's digit grouping before
    // the suffix is appended.
    return string.Format("{0}{1}", Format(number), rankText);
  }
}
