using FullSerializer;

/// <summary>
/// A specialized client-server HTTP response for requests requiring authentication.
/// The response includes the authenticatoin token that will be used in
/// subsequent requests to the game server.
/// </summary>
public class AuthenticateResponse : AbstractResponse
{
	/// <summary>
	/// Maps the JSON key "id"; renaming the field keeps the key.
	/// </summary>
	[fsProperty("id")]
	public long UserDatabaseId;

	[fsProperty("token")]
	public string Token;
}
