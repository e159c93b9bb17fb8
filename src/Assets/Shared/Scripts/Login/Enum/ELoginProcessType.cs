/// <summary>
/// Login methods, each tagged with its process type; None carries null.
/// </summary>
public enum ELoginProcessType
{
	[LoginProcessAttribute(null)]
    None,
    [LoginProcessAttribute(typeof(EmailLoginProcess))]
    Email,
    [LoginProcessAttribute(typeof(FacebookLoginProcess))]
    Facebook,
}
