/*
 * Facebook sign-in reply adding facebookId and name, neither of which the module reads.
 */
using FullSerializer;


public class AuthenticateFacebookResponse : AuthenticateResponse
{
    [fsProperty("facebookId")]
    public string FacebookId;

    [fsProperty("name")]
    public string Name;

    public AuthenticateFacebookResponse() : base()
	{ }
}
