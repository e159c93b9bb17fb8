/// <summary>
/// Byte-backed bundles: None is 0, reel-shop items are 1 to 4, and in-game-shop items are 5 to 8.
/// </summary>
public enum EInGameBundle : byte
{
    None = 0,
    ReelShop_CherubsArrow,
    ReelShop_SlingoVision,
    ReelShop_DevilsLuck,
    ReelShop_InstantSlingo,
    InGameShop_CherubsArrow,
    InGameShop_SlingoVision,
    InGameShop_DevilsLuck,
    InGameShop_InstantSlingo,
}
