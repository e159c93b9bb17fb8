/*
 * In-game purchase reply: the granted items and the cost to deduct from currency.
 */
using System.Collections.Generic;

using FullSerializer;

public class PurchaseInGameResponse : AbstractResponse
{
	[fsProperty("itemsList")]
	public List<InventoryItem> PurchasedItemsList;
	
	[fsProperty("cost")]
	public InventoryItem PurchaseCost;
}
