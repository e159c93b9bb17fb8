/*
 * Reply to completing a challenge, with the same two InventoryItem lists as the claim reply.
 */
using System.Collections.Generic;
using FullSerializer;

public class CompleteChallengeResponse : AbstractResponse
{
    [fsProperty("itemsList")]
    public List<InventoryItem> ItemList;

    [fsProperty("levelupRewards")]
    public List<InventoryItem> LevelUpRewardList;
}
