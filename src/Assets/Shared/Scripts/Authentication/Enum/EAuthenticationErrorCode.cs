/// <summary>
/// Byte-backed authentication results: Success is 0 and the default, and the other values follow
/// declaration order, so inserting a member shifts those after it.
/// </summary>
public enum EAuthenticationErrorCode : byte
{
	Success,
	RequestFailed,
	//Login error
	EmailAlreadyRegistered,
	InvalidEmailFormat,
	EmailAlreadyExists,
    EmailDoesntExist,
    EmailRegisteredToFacebookAccount,
	PasswordRequiresReset,
	//Facebook error
	FacebookMergeCancelled,
	CannotRetrieveFacebookInfo,
	FacebookMergeRequiresAction,
	FacebookMergeIsNotPossible,
	FacebookMergeFailed,
}
