public class IncentivizedFriendInviteResponse : AbstractResponse
{

}
