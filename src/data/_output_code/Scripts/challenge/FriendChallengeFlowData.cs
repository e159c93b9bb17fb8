/// <summary>
/// Flow data for friend challenges, with an optional target friend id that defaults to empty.
/// </summary>
public class FriendChallengeFlowData : AbstractChallengeFlowData
{
    public string SpecificFacebookFriendId = string.Empty;
}
