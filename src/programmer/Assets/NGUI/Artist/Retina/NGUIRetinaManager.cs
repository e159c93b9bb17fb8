//===================================================================
// NGUI Retina Manager will loaded the configuration RetinaConfig
// dependence of Resolution configured definitions.
// Write the others informations needed to generate the reference used
// to resize and find for HD use or another definition like SD.
//===================================================================

using System.Collections.Generic;
using BelmeZa;
using UnityEngine;
using Debug = BelmeZa.Debug;

/// <summary>
/// Main persistence configurations of scriptable object NGUIRetinaConfig
/// It help's to import the resolution configured to destinations path.
/// <remarks>
/// This manager will resize the source to import mutiple destinations. It's necessary
/// to ensure the user have this logic on all sources modified. 
/// </remarks>
/// </summary>
[AllalorManager]
public class NGUIRetinaManager : MonoSingleton<NGUIRetinaManager>
{
    #region Variables

    private NGUIRetinaSettings m_RetinaSetting;
    public List<NGUIRetinaInfo> m_RetinaInfo;

    private string m_CurrentDefUsed = string.Empty;
    private Dictionary<string, int> m_ResoltuionRef;
    private string m_RDataPathCongigs = string.Empty;
    private string m_RDataNameConfigs = string.Empty;

    #endregion

    public string CurrentDefUsed
    {
        get { return m_CurrentDefUsed; }
    }

    private void Start()
    {
        GetBestRefDefinition();
    }
    protected override void Init()
    {
        m_ResoltuionRef = new Dictionary<string, int>();
        m_RetinaInfo = new List<NGUIRetinaInfo>();
        // Splitting on "/Resources/" leaves "Configs", the path relative to a Resources folder
        // that RData loads from.
        m_RDataPathCongigs = @"Assets/Resources/Configs".Split(new[] { "/Resources/" }, System.StringSplitOptions.RemoveEmptyEntries)[1];
        m_RDataNameConfigs = "RetinaConfig";

        RData l_RData = new RData(m_RDataPathCongigs, m_RDataNameConfigs, typeof(NGUIRetinaSettings));
        // With no saved config, a fresh default settings instance lets the rest of Init still
        // build the tables.
        if (RData.IsNullOrEmpty(l_RData))
        {
            Debug.LogWarning("Open  NGUI/Open/Atlas Editor/Retina Define Resolution and configure the min and max height for HD.\nAdd the other redolution supported ");
            m_RetinaSetting = ScriptableObject.CreateInstance<NGUIRetinaSettings>();
        }
        else
            m_RetinaSetting = l_RData.target as NGUIRetinaSettings;

        // The reference resolution is always first in m_RetinaInfo, so it is tested first when
        // choosing. A name repeated in m_Resolutions, or equal to the reference name, makes
        // Dictionary.Add throw ArgumentException.
        m_RetinaInfo.Add(m_RetinaSetting.m_ResolutionRef);
        m_ResoltuionRef.Add(m_RetinaSetting.m_ResolutionRef.m_ResolutionName, m_RetinaSetting.m_ResolutionRef.m_SizeExportRef);

        foreach (var l_Resolution in m_RetinaSetting.m_Resolutions)
        {
            m_RetinaInfo.Add(l_Resolution);
            m_ResoltuionRef.Add(l_Resolution.m_ResolutionName, l_Resolution.m_SizeExportRef);
        }
    }

    private void GetBestRefDefinition()
    {
        //find and set the best fit for current definition to be loaded
        var l_Value = m_RetinaSetting.m_LanscapeOrientation ? Screen.height : Screen.width;
        // Landscape measures Screen.height and portrait measures Screen.width.
        var l_ClosestMaxToFixElement = Mathf.Infinity;
        if (m_RetinaSetting != null)
        {
            foreach (var l_RetinaInfo in m_RetinaInfo)
            {
                // Above an entry's max, the entry with the smallest overshoot is kept. For
                // example, a value of 2200 against maxes of 2000 and 1000 gives overshoots of 200
                // and 1200, so the 2000 entry wins. An entry whose range contains the value stops
                // the loop and overrides this.
                if (l_Value > l_RetinaInfo.m_MaxHeight)
                {
                    var l_NewElement = l_Value - l_RetinaInfo.m_MaxHeight;
                    if (l_ClosestMaxToFixElement > l_NewElement)
                    {
                        l_ClosestMaxToFixElement = l_NewElement;
                        m_CurrentDefUsed = l_RetinaInfo.m_ResolutionName;
                    }
                }
                else if (l_Value <= l_RetinaInfo.m_MaxHeight && l_Value >= l_RetinaInfo.m_MinHeight)
                {
                    m_CurrentDefUsed = l_RetinaInfo.m_ResolutionName;
                    break;
                }
            }
            // When the value is below every entry's minimum, no entry is chosen and the reference
            // is used.
            if (string.IsNullOrEmpty(m_CurrentDefUsed))
                m_CurrentDefUsed = m_RetinaSetting.m_ResolutionRef.m_ResolutionName;
        }
    }

    /// <summary>
    /// Get the fator used to grow up source size to the current definition used.
    /// </summary>
    /// <param name="a_FixedSize">If greather then  is a fixed Size</param>
    /// <param name="a_Path">The path to identify he Resolution reference</param>
    /// <returns>The facor used for NGUI UIRoot.manualHeight</returns>
    public float GetPixelSize(int a_FixedSize, string a_Path)
    {
        string l_Resolution = string.Empty;
        if (!string.IsNullOrEmpty(a_Path))
        {
            // FindResolution searches only m_Resolutions, so a path naming the reference
            // resolution, or no resolution, gets a factor of 1.
            l_Resolution = FindResolution("Atlases_", a_Path);
            if (string.IsNullOrEmpty(l_Resolution))
                return 1f;
        }
        else
            l_Resolution = m_CurrentDefUsed;
        // Example: Screen.height 1080 with an export size of 1536 gives 0.703. A fixed size of 768
        // gives 0.5. A name missing from m_ResoltuionRef throws KeyNotFoundException.
        if (a_FixedSize <= 0)
            return Screen.height / (float)m_ResoltuionRef[l_Resolution];

        return (float)a_FixedSize / (float)m_ResoltuionRef[l_Resolution];
    }
    /// <summary>
    /// Get the fator used to grow up source size to the current definition used.
    /// </summary>
    /// <param name="a_FixedSize">If greather then  is a fixed Size</param>
    /// <param name="a_Path">The path to identify he Resolution reference</param>
    /// <returns>The facor used for NGUI UIRoot.manualHeight</returns>
    public float GetPixelSizeFont(int a_FixedSize, string a_Path)
    {
        string l_Resolution = string.Empty;
        if (!string.IsNullOrEmpty(a_Path))
        {
            // Same rules as GetPixelSize, matched on the "Fonts_" prefix.
            l_Resolution = FindResolution("Fonts_", a_Path);
            if (string.IsNullOrEmpty(l_Resolution))
                return 1f;
        }
        else
            l_Resolution = m_CurrentDefUsed;

        if (a_FixedSize <= 0)
            return Screen.height / (float)m_ResoltuionRef[l_Resolution];

        return (float)a_FixedSize / (float)m_ResoltuionRef[l_Resolution];
    }
    /// <summary>
    /// Find the definition used to export the source from the path 
    /// </summary>
    /// <returns>The definition used for the atlas path</returns>
    private string FindResolution(string a_Prefix, string a_Path)
    {
        var l_Result = string.Empty;
        foreach (var l_Resolution in m_RetinaSetting.m_Resolutions)
        {
            // This is a substring test, and the first entry in list order wins. A name contained
            // in another name (SD, SDX) can match the longer one's path.
            if (a_Path.Contains(a_Prefix + l_Resolution.m_ResolutionName))
                return l_Resolution.m_ResolutionName;
        }
        return l_Result;
    }

    public static RData ConvertRDataToCurrenDef(RData a_RData)
    {
        RData l_RData = a_RData;

        // Without the manager, the data is returned unchanged.
        if (!NGUIRetinaManager.IsInstantiated)
            return l_RData;

        // Every "HD" in the path is replaced. If nothing loads at the new path, the original data
        // is used.
        var l_Path = a_RData.path.Replace("HD", NGUIRetinaManager.Instance.CurrentDefUsed);
        l_RData = new RData(l_Path, a_RData.name, a_RData.type);
        if (RData.IsNullOrEmpty(l_RData))
            l_RData = a_RData;

        return l_RData;
    }

    // Get the factor used to fix widget size and scale variable on user UIRoot.manualHeight factor
    public float ResolutionFactor(int a_FixedSize, string a_Prefix, string a_Path)
    {
        string l_Resolution = string.Empty;
        if (!string.IsNullOrEmpty(a_Path))
        {
            l_Resolution = FindResolution(a_Prefix, a_Path);
            if (string.IsNullOrEmpty(l_Resolution))
                return 1f;
        }
        else
            l_Resolution = m_CurrentDefUsed;

        // The resolution's retina ratio is returned. An unlisted name gives 1.
        for (var i = 0; i < m_RetinaInfo.Count; i++)
        {
            if (l_Resolution == m_RetinaInfo[i].m_ResolutionName)
                return m_RetinaInfo[i].m_RetinaRatio;
        }
        return 1f;
    }
}
