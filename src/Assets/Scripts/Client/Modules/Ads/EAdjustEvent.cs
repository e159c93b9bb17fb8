/// <summary>
/// EAdjustEvent
/// </summary>
public class EAdjustEvent
{
	/// <summary>
	/// Adjust tokens; AdMobHandler sends AdInterstitial when showing an interstitial and AdRewarded
	/// when showing a rewarded video.
	/// </summary>
	public static readonly string AdInterstitial = "awbkhi";
	public static readonly string AdRewarded = "jm1669";
	public static readonly string FirstIAPPurchase = "epsfre";
	public static readonly string SessionStart = "dlpqfy";
	public static readonly string SaleCount = "3taicn";
}
