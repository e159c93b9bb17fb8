/*
 * Password-change reply with no fields of its own; only the inherited status is read.
 */
using FullSerializer;


public class ChangeEmailUserPasswordResponse : AbstractResponse
{
	public ChangeEmailUserPasswordResponse() : base()
	{ }
}
