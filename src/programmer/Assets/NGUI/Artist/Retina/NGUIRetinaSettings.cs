/*
 * Stores, as a ScriptableObject asset, one reference resolution entry, a list of extra resolution
 * entries, two RData path lists and an orientation flag, along with name, prefix and path
 * constants. Resolutions() merges the reference entry with the extra ones into a new list, ordered
 * by retina ratio from highest to lowest.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using BelmeZa;
using UnityEngine;
using Debug = BelmeZa.Debug;

[Serializable]
public class NGUIRetinaSettings : ScriptableObject
{
    public const string STRING_BEST_DEF = "HD";
    public const string STRING_PREFIX_FONTS = "Fonts_";
    public const string STRING_PREFIX_ATLASES = "Atlases_";

    public const string STRING_PATH_CONFIGS = "Assets/Resources/Configs";
    public const string STRING_DEFAULT_PATH_ATLAS = "Assets/Resources";
    public const string STRING_NAME_RETINA_CONFIG = "RetinaConfig";
    public const string STRING_NAME_MD5_CONFIG = "InfoPathMD5";
    public const string STRING_EXTENSION_SO = "asset";
    public const string STRING_PATH_DEST_SEARCH = "Resources";
    public const int RESOLUTION_REF = 1536;
    public const int RESOLUTION_REF_MIN = 800;
    public const int RESOLUTION_REF_MAX = 2000;

    /// <summary>
    /// The default reference entry is built from the constants: name "HD", ratio 1.0, then 1536,
    /// 800 and 2000, passed in that order to the NGUIRetinaInfo constructor.
    /// </summary>
    public NGUIRetinaInfo m_ResolutionRef = new NGUIRetinaInfo(STRING_BEST_DEF, 1.0f, RESOLUTION_REF, RESOLUTION_REF_MIN, RESOLUTION_REF_MAX);
    public List<NGUIRetinaInfo> m_Resolutions = new List<NGUIRetinaInfo>();

    public List<RData> m_Paths = new List<RData>();
    public List<RData> m_PathsFont = new List<RData>();

    public bool m_LanscapeOrientation = true;

    public List<NGUIRetinaInfo> Resolutions()
    {
        // Copying first means the insert and sort below never touch the serialized list.
        var l_Resolutions = new List<NGUIRetinaInfo>(m_Resolutions);
        l_Resolutions.Insert(0, m_ResolutionRef);
        // Comparing y to x sorts in descending order, so ratios 0.5, 2.0, 1.0 come out as 2.0,
        // 1.0, 0.5. List.Sort is not stable, so entries with equal ratios may come out in any
        // order.
        l_Resolutions.Sort((x, y) => y.m_RetinaRatio.CompareTo(x.m_RetinaRatio));
        return l_Resolutions;
    }
}
