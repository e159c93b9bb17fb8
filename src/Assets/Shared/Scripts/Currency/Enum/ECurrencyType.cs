/// <summary>
/// Byte-backed currency kinds; Coins, with value 0, is the only one.
/// </summary>
public enum ECurrencyType : byte
{
	Coins
}
