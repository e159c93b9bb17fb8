/*
 * Challenge error code plus reward list; a default instance has a null list.
 */
using System.Collections.Generic;
public struct FlowServerResultData
{
    public EChallengeErrorCode Code;
    public List<InventoryItem> Rewards;
}
