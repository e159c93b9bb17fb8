/*
 * An authentication response that also carries a Facebook id and a name.
 */
using FullSerializer;

public class IncentivizedFacebookLoginResponse : AuthenticateResponse
{
    [fsProperty("facebookId")] public string FacebookId;
    [fsProperty("name")] public string Name;
}
