/// <summary>
/// Reply to ChallengeFriendRequest that declares no fields beyond AbstractResponse's.
/// </summary>
public class ChallengeFriendResponse : AbstractResponse
{

}
