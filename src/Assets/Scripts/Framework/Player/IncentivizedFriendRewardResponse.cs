/*
 * Three lists of Facebook ids, for accepted, rewarded and invited; each starts as an empty list
 * rather than null.
 */
using FullSerializer;
using System.Collections.Generic;

public class IncentivizedFriendRewardResponse : AbstractResponse
{
    [fsProperty("accepted")]
    public List<string> Accepted = new List<string>();

    [fsProperty("rewarded")]
    public List<string> Rewarded = new List<string>();

    [fsProperty("invited")]
    public List<string> Invited = new List<string>();
}
