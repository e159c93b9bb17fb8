/// <summary>
/// Byte-backed login results, from Success at 0 through EncryptionError at 5.
/// </summary>
public enum ELoginErrorCode : byte
{
	Success,
	UnspecifiedError,
	LoginFailed,
	LoginCancelled,
	EmailPasswordDoNotMatch,
	EncryptionError,
}
