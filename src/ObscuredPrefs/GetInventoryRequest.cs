/// <summary>
/// Get request for the user's inventory, pairing the inventory resource with
/// GetUserInventoryResponse as its response type.
/// </summary>
public class GetUserInventoryRequest : AbstractGetRequest
{
    public GetUserInventoryRequest()
    {
        mResourceURL = EResourceURL.Inventory;
        mResponseType = typeof(GetUserInventoryResponse);
    }
}
