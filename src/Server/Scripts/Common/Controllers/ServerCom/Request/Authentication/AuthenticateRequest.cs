using FullSerializer;

/// <summary>
/// A specialized client-server POST request for authenticating against the
/// game server.
/// </summary>
public abstract class AuthenticateRequest : AbstractPostRequest
{
	/// <summary>
	/// The JSON keys come from fsProperty, so renaming a field keeps its wire name.
	/// </summary>
	[fsProperty("swrveToken")]
	public string SwrveToken;

	[fsProperty("deviceType")]
	public int DeviceType;
}
