/*
 * POST that sends an integer bundle id to the in-game purchase resource.
 */
using FullSerializer;

public class PurchaseInGameRequest : AbstractPostRequest
{
	[fsProperty("bundleId")]
	public int BundleId;
	
	public PurchaseInGameRequest ()
	{
		mResourceURL = EResourceURL.PurchaseInGame;
		mResponseType = typeof(PurchaseInGameResponse);
	}
}
