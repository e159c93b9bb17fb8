/*
 * Campaign claim reply with no fields of its own; only the inherited status is read.
 */
using FullSerializer;


public class CampaignClaimResponse : AbstractResponse
{
	public CampaignClaimResponse() : base()
	{ }
}
