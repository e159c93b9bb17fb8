/*
 * E-mail sign-in reply that adds no fields of its own to AuthenticateResponse.
 */
using FullSerializer;


public class AuthenticateEmailResponse : AuthenticateResponse
{
	public AuthenticateEmailResponse()
		: base()
	{ }
}
