/*
 * Reply to the daily reward claim; the itemsList array is read into ItemList as InventoryItem
 * entries.
 */
using System.Collections.Generic;
using FullSerializer;

public class ProfileDailyRewardResponse : AbstractResponse
{
    [fsProperty("itemsList")]
    public List<InventoryItem> ItemList;
}
