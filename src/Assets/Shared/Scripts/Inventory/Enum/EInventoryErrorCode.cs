/// <summary>
/// Byte-backed inventory results, from Success at 0 through NoPowerUpLeft at 3.
/// </summary>
public enum EInventoryErrorCode : byte
{
	Success,
	InventoryNotFetched,
	PowerUpNotConsumed,
	NoPowerUpLeft,
}
