/// <summary>
/// Reply to ChallengeRandomRequest that declares no fields beyond AbstractResponse's.
/// </summary>
public class ChallengeRandomResponse : AbstractResponse
{

}
