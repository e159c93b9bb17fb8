/*
 * Items granted by an iOS purchase, read from itemsList.
 */
using System.Collections.Generic;

using FullSerializer;

public class PurchaseIOSInAppResponse : AbstractResponse
{
	[fsProperty("itemsList")]
	public List<InventoryItem> PurchasedItemsList;
}
