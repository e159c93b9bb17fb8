/*
 * Deserialized rewards reply; LeaderboardModule stores ItemsList as it arrives.
 */
using FullSerializer;
using System.Collections.Generic;

public class GetLeaderboardRewardResponse : AbstractResponse
{
    [fsProperty( "itemsList" )]
    public List<InventoryItem> ItemsList;
}
