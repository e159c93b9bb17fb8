/// <summary>
/// The ClaimAdRewardRequest asks the server for the reward of a watched ad.
/// </summary>
public class ClaimAdRewardRequest : AbstractPostRequest
{
    public ClaimAdRewardRequest(string aRewardAdName)
    {
        Name = aRewardAdName;
        mResourceURL = EResourceURL.RewardsVideoConsume;
        mResponseType = typeof(ClaimAdRewardResponse);
    }

    /// <summary>
    /// Sent under the JSON key "name". The field can be renamed freely, but the key must stay as it
    /// is.
    /// </summary>
    [FullSerializer.fsProperty("name")]
    public string Name;
}
