/*
 * Items granted by an Android purchase, read from itemsList.
 */
using System.Collections.Generic;

using FullSerializer;

public class PurchaseAndroidInAppResponse : AbstractResponse
{
	[fsProperty("itemsList")]
	public List<InventoryItem> PurchasedItemsList;
}
