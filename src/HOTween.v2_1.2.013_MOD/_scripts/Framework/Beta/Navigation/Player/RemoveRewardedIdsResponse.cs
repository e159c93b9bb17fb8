public class RemoveRewardedIdsResponse : AbstractResponse
{
}
