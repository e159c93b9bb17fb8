/*
 * E-mail status reply whose inherited StatusCode carries the state of the address.
 */
using FullSerializer;


public class GetEmailAddressStatusResponse : AbstractResponse
{
	public GetEmailAddressStatusResponse() : base()
	{ }
}
