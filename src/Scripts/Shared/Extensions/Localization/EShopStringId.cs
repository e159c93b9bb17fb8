/*
 * Holds the shop's single tag key and resolves it under the SHOP section through the shared
 * LocalizerManager instance.
 */
using allalor.localization.driver.messaging;

public class EShopStringId
{
  public static readonly string SHOP_TAG_SAVE = "shop_tag_save";

  public static LocalizationId GetLocalizationId(string aStringId)
  {
    return new LocalizationId()
    {
      sectionName = ELocalizationSection.SHOP,
      stringGuid = aStringId
    };
  }

  public static string GetString(string aStringId)
  {
    return LocalizerManager.Instance.GetString(GetLocalizationId(aStringId));
  }
}
