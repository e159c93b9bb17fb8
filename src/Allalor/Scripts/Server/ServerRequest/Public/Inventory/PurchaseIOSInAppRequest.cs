/*
 * POST body that sends a receipt and store name to the iOS purchase resource.
 */
using FullSerializer;

public class PurchaseIOSInAppRequest : AbstractPostRequest
{
	[fsProperty("receipt")]
	public string Receipt;
	
	[fsProperty("storeName")]
	public string StoreName;
	
	public PurchaseIOSInAppRequest ()
	{
		mResourceURL = EResourceURL.PurchaseiOS;
		mResponseType = typeof(PurchaseIOSInAppResponse);
	}
}
