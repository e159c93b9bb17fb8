public class MarkPlayerRewardedResponse : AbstractResponse
{
}
