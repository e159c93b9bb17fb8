using System.Globalization;
using UnityEngine;

/// <summary>
/// Colour helpers.
/// </summary>
public static class ColorUtil {

    /// <summary>
    /// The colour of a hexadecimal string "RRGGBB" or "RRGGBBAA", with or without a "0x" or "#" prefix.
    /// </summary>
    public static Color FromHex(string aHex) {
        string lHex = aHex.Trim();
        if (lHex.StartsWith("0x") || lHex.StartsWith("0X")) {
            lHex = lHex.Substring(2);
        }
        else if (lHex.StartsWith("#")) {
            lHex = lHex.Substring(1);
        }

        float lR = ReadByte(lHex, 0);
        float lG = ReadByte(lHex, 2);
        float lB = ReadByte(lHex, 4);
        float lA = lHex.Length >= 8 ? ReadByte(lHex, 6) : 1f;
        return new Color(lR, lG, lB, lA);
    }

    private static float ReadByte(string aHex, int aIndex) {
        return byte.Parse(aHex.Substring(aIndex, 2), NumberStyles.HexNumber) / 255f;
    }
}
