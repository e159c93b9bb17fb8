/// <summary>
/// Byte-backed purchase results, from Success at 0 through PurchaseFailed at 4.
/// </summary>
public enum EPurchaseErrorCode : byte
{
	Success,
	RequestFailed,
	NotEnoughCurrency,
	PurchaseCancelled,
	PurchaseFailed
}
