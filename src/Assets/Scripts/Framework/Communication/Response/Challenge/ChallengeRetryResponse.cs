/// <summary>
/// Reply to ChallengeRetryRequest that declares no fields beyond AbstractResponse's.
/// </summary>
public class ChallengeRetryResponse : AbstractResponse
{

}
