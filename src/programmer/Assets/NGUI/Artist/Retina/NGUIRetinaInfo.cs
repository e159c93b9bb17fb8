using System;

/// <summary>
/// One resolution definition of the NGUIRetinaSettings: its name (HD, SD...),
/// the ratio to the reference, the size exported and the screen heights it covers.
/// </summary>
[Serializable]
public class NGUIRetinaInfo
{
    public string m_ResolutionName;
    /// <summary>
    /// 1 is the reference resolution itself.
    /// </summary>
    public float m_RetinaRatio = 1.0f;
    public int m_SizeExportRef;
    public int m_MinHeight;
    public int m_MaxHeight;

    public NGUIRetinaInfo(string a_ResolutionName, float a_RetinaRatio, int a_SizeExportRef, int a_MinHeight, int a_MaxHeight)
    {
        m_ResolutionName = a_ResolutionName;
        m_RetinaRatio = a_RetinaRatio;
        m_SizeExportRef = a_SizeExportRef;
        m_MinHeight = a_MinHeight;
        m_MaxHeight = a_MaxHeight;
    }
}
