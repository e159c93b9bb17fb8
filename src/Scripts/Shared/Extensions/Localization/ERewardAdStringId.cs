/*
 * Keeps the single key of the reward ad text and resolves it through LocalizerManager.Instance
 * under the REWARDAD section.
 */
using allalor.localization.driver.messaging;

public class ERewardAdStringId
{
  public static readonly string REWARDAD_LIMITREACHED = "rewardad_limitreached";

  public static LocalizationId GetLocalizationId(string aStringId)
  {
    return new LocalizationId()
    {
      sectionName = ELocalizationSection.REWARDAD,
      stringGuid = aStringId
    };
  }

  public static string GetString(string aStringId)
  {
    return LocalizerManager.Instance.GetString(GetLocalizationId(aStringId));
  }
}
