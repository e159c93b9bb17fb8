/*
 * Reply to a reward claim that holds two InventoryItem lists, under the keys itemsList and
 * levelupRewards.
 */
using System.Collections.Generic;
using FullSerializer;

public class ClaimChallengeRewardsResponse : AbstractResponse
{
    [fsProperty("itemsList")]
    public List<InventoryItem> ItemList;

    [fsProperty("levelupRewards")]
    public List<InventoryItem> LevelUpRewardList;
}
