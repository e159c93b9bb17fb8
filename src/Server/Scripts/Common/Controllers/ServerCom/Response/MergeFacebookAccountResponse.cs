/*
 * Merge reply with no fields of its own; only the inherited status is read.
 */
using FullSerializer;


public class MergeFacebookAccountResponse : AbstractResponse
{
	public MergeFacebookAccountResponse() : base()
	{ }
}
