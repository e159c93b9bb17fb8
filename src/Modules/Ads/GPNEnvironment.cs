using System;

/// <summary>
/// GPN environments which are detected
/// </summary>

[Serializable]
public class GPNEnvironment
{
    /// <summary>
    /// Unity serializes these fields. Renaming one loses the values already stored in assets.
    /// </summary>
    public string m_Name;
    public string m_APIKey;

}
