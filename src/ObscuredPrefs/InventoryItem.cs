/*
 * One inventory entry, mapping "itemTemplateId" and "quantity" to typed fields through
 * FullSerializer.
 */
using FullSerializer;

public class InventoryItem:AbstractServerData
{
    [fsProperty("itemTemplateId")]
    public EItemTemplateId ItemTemplateId;
    [fsProperty("quantity")]
    public int Quantity;
    public InventoryItem()
    {
    }
}
