/*
 * Retry purchase reply that adds no fields to AbstractResponse.
 */
using FullSerializer;

public class PurchaseMatchRetryResponse : AbstractResponse
{
}
