/// <summary>
/// Byte-backed power-ups starting at 2, so 0, the default, names none; each carries a name, a data
/// type and a behaviour type.
/// </summary>
public enum EPowerUpType : byte
{
    [PowerUpAttribute("SlingoVision", typeof(SlingoVisionData), typeof(PowerUpElreviaVision))]
    SlingoVision = 2,
    [PowerUpAttribute("CherubsArrows", typeof(CherubsArrowsData), typeof(PowerupCherubArrow))]
    BlastTile = 3,
    [PowerUpAttribute("DevilsLuck", typeof(DevilsLuckData), typeof(PowerupDevilLuck))]
    PointMultiplier = 4,
    [PowerUpAttribute("InstantSlingo", typeof(InstantSlingoData), typeof(PowerupInstantElrevia))]
    InstaSlingo = 5,
}
