/// <summary>
/// Reply to RemoveRewardedIdsRequest; it adds nothing to AbstractResponse.
/// </summary>
public class RemoveRewardedIdsResponse : AbstractResponse
{
}
