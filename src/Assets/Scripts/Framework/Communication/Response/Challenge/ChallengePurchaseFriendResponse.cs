/// <summary>
/// Reply to ChallengePurchaseFriendRequest that declares no fields beyond AbstractResponse's.
/// </summary>
public class ChallengePurchaseFriendResponse : AbstractResponse
{

}
