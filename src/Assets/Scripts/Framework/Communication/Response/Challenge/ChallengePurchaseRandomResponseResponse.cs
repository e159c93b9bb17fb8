/// <summary>
/// Reply to ChallengePurchaseRandomResponseRequest that declares no fields of its own.
/// </summary>
public class ChallengePurchaseRandomResponseResponse : AbstractResponse
{

}
