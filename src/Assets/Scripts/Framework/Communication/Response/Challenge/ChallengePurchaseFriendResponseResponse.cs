/// <summary>
/// Reply to ChallengePurchaseFriendResponseRequest that declares no fields of its own.
/// </summary>
public class ChallengePurchaseFriendResponseResponse : AbstractResponse
{

}
