/// <summary>
/// global app settings for a specific device.
/// </summary>
public struct PellaNoAnalyticsDebugSettings
{
    /// <summary>
    /// False in a default-initialized struct.
    /// </summary>
    public bool debugMode;
}
