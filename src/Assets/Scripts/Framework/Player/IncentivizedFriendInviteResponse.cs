/// <summary>
/// Reply to the incentivized invite request; it has no fields beyond AbstractResponse.
/// </summary>
public class IncentivizedFriendInviteResponse : AbstractResponse
{

}
