/// <summary>
/// Reply to ChallengePurchaseRandomRequest that declares no fields beyond AbstractResponse's.
/// </summary>
public class ChallengePurchaseRandomResponse : AbstractResponse
{

}
