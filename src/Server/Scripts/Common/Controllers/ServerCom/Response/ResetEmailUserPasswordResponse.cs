/*
 * Password-reset reply with no fields of its own; only the inherited status is read.
 */
using FullSerializer;


public class ResetEmailUserPasswordResponse : AbstractResponse
{
	public ResetEmailUserPasswordResponse() : base()
	{ }
}
