/*
 * POST to the retry purchase resource; it declares no body fields of its own.
 */
using FullSerializer;

public class PurchaseMatchRetryRequest : AbstractPostRequest
{	
	public PurchaseMatchRetryRequest()
	{
		mResourceURL = EResourceURL.PurchaseRetry;
		mResponseType = typeof(PurchaseMatchRetryResponse);
	}
}
