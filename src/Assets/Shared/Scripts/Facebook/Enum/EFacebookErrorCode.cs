/// <summary>
/// Byte-backed Facebook results, from Success at 0 through LoginNotSupported at 4.
/// </summary>
public enum EFacebookErrorCode : byte
{
	Success,
	UnknownError,
	LoginCancelled,
	UserNotFound,
	LoginNotSupported
}
