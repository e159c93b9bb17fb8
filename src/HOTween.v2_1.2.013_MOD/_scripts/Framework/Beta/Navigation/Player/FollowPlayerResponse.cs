public class FollowPlayerResponse : AbstractResponse
{
}
