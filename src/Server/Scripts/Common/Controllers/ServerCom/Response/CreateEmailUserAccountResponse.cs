/*
 * Account-creation reply with a "password" field, forwarded to subscribers on success.
 */
using FullSerializer;


public class CreateEmailUserAccountResponse : AbstractResponse
{
	[fsProperty("password")]
	public string Password;

    public CreateEmailUserAccountResponse() : base()
	{ }
}
