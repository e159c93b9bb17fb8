/*
 * Inventory reply whose item list FullSerializer reads from the "itemsList" key.
 */
using System.Collections.Generic;
using FullSerializer;

public class GetUserInventoryResponse : AbstractResponse
{
    [fsProperty("itemsList")] 
    public List<InventoryItem> ItemsList;
    public GetUserInventoryResponse()
    {
    }
}
