/// <summary>
/// Version strings ("major.minor.patch") as comparable numbers.
/// </summary>
public static class VersionUtil {

    private const int PART_COUNT = 3;
    private const int PART_RANGE = 1000;

    /// <summary>
    /// "1.2.3" gives 1002003: each part (0 to 999) takes three digits, so a later version gives a greater number.
    /// Missing parts count as 0; only the leading digits of a part are read ("3b" is 3).
    /// </summary>
    public static int ConvertVersionStringToInt(string aVersion) {
        string[] lParts = string.IsNullOrEmpty(aVersion) ? new string[0] : aVersion.Trim().Split('.');
        int lResult = 0;
        for (int i = 0; i < PART_COUNT; i++) {
            lResult = lResult * PART_RANGE + (i < lParts.Length ? LeadingNumber(lParts[i]) : 0);
        }
        return lResult;
    }

    private static int LeadingNumber(string aPart) {
        int lValue = 0;
        for (int i = 0; i < aPart.Length && char.IsDigit(aPart[i]); i++) {
            lValue = lValue * 10 + (aPart[i] - '0');
        }
        return System.Math.Min(lValue, PART_RANGE - 1);
    }
}
