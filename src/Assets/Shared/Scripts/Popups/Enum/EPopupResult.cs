/// <summary>
/// Byte-backed popup outcomes: None (0) is the default, followed by Close, Okay and Cancel.
/// </summary>
public enum EPopupResult : byte
{
	None,
	Close,
	Okay,
	Cancel,
}
