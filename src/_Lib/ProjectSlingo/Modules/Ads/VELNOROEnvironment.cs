using System;

/// <summary>
/// VELNORO environments which are detected
/// </summary>

[Serializable]
public class VELNOROEnvironment
{
    /// <summary>
    /// Unity serializes these fields. Renaming one loses the values already stored in assets.
    /// </summary>
    public string m_Name;
    public string m_GameID;
    public string m_APIKey;
    public string m_iOSAppID;
    public string m_AndroidAppID;
}
