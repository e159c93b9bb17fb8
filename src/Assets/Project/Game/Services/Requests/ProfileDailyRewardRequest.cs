/// <summary>
/// POST request to EResourceURL.ProfileDailyReward; the reply is parsed as
/// ProfileDailyRewardResponse.
/// </summary>
public class ProfileDailyRewardRequest: AbstractPostRequest
{
    public ProfileDailyRewardRequest()
        : base()
    {
        mResourceURL = EResourceURL.ProfileDailyReward;
        mResponseType = typeof(ProfileDailyRewardResponse);
    }
}
