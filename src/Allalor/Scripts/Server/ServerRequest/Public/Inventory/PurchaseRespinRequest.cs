/*
 * POST to the respin purchase resource; it declares no body fields of its own.
 */
using FullSerializer;

public class PurchaseRespinRequest : AbstractPostRequest
{
    public PurchaseRespinRequest()
    {
        mResourceURL = EResourceURL.PurchaseRespin;
        mResponseType = typeof(PurchaseRespinResponse);
    }
}
