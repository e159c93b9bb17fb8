/*
 * POST body that sends a purchase receipt and its store name to the Android purchase resource.
 */
using FullSerializer;

public class PurchaseAndroidInAppRequest : AbstractPostRequest
{
	[fsProperty("receipt")]
	public string Receipt;
	
	[fsProperty("storeName")]
	public string StoreName;
	
	public PurchaseAndroidInAppRequest ()
	{
		mResourceURL = EResourceURL.PurchaseAndroid;
		mResponseType = typeof(PurchaseAndroidInAppResponse);
	}
}
