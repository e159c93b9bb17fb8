using System.Collections.Generic;

/// <summary>
/// The ClaimAdRewardResponse contains the rewarded items and the daily ad reward views.
/// </summary>
public class ClaimAdRewardResponse : AbstractResponse
{
    /// <summary>
    /// The fsProperty keys must match the payload. The C# field names are free to change.
    /// </summary>
    [FullSerializer.fsProperty("itemsList")]
    public List<InventoryItem> ItemsList;

    [FullSerializer.fsProperty("dailyAdRewardViews")]
    public int DailyAdRewardViews;
}
