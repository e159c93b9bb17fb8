/// <summary>
/// Reply to MarkPlayerRewardedRequest; it adds nothing to AbstractResponse.
/// </summary>
public class MarkPlayerRewardedResponse : AbstractResponse
{
}
