/// <summary>
/// Response for the FriendsAdd request; it adds no fields to AbstractResponse.
/// </summary>
public class FollowPlayerResponse : AbstractResponse
{
}
