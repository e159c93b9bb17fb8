/// <summary>
/// Int-backed connection results: Success is 0 and DuplicateConnection is 6.
/// </summary>
public enum EConnectionErrorCode
{
	Success,
	ServerNotFound,
	NotAuthenticated,
	InvalidAuthentication,
	EmailDoesNotExist,
	EmailAndPasswordDoNotMatch,
	DuplicateConnection
}
