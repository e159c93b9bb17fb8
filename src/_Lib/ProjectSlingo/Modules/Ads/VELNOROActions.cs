/// <summary>
/// VELNOROActions mostly used for uiAction
/// </summary>
public class VELNOROActions
{
    /// <summary>
    /// Action values for ui actions. The strings mix underscores and hyphens, so copy them exactly.
    /// </summary>
    public static readonly string CrossPromoButton = "x_promo_button"; //X-Promo.
    public static readonly string CrossPromoInstall = "x_promo_iam"; //X-Promo.
    public static readonly string SwrveDeeplink = "swrve_iam_deeplink"; //Swrve Deeplink
    public static readonly string FacebookButton = "facebook-button-clicked"; //Facebook Button
    public static readonly string EmailButton = "email-button-clicked"; //Email support Button
    public static readonly string FreeMatchButton = "play-free-button-clicked"; //iAP Play for free
}
