/// <summary>
/// Video zone kinds: None (0), Interstitial (1) and V4VC (2).
/// </summary>
public enum ADCVideoZoneType
{
    None,
    Interstitial,
    V4VC,
}
