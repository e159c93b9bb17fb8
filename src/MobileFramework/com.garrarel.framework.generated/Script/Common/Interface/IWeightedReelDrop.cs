/*
 * Reel drop whose special-tile weights a percent modifier can raise or lower.
 */
using BelmeZa;

public interface IWeightedReelDrop : IReelDrop
{
    void AddSpecialWeight(float aPercentModifier, EReelSpecialTile aTile);
    void RemoveSpecialWeight(float aPercentModifier, EReelSpecialTile aTile);
}
