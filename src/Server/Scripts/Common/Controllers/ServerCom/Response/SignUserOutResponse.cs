/*
 * Sign-out reply with no fields of its own; only the inherited status is read.
 */
using FullSerializer;


public class SignUserOutResponse : AbstractResponse
{
	public SignUserOutResponse() : base()
	{ }
}
