/*
 * The claim path is EResourceURL.CampaignClaim formatted with the campaign id; the request has no
 * body fields.
 */
using FullSerializer;
public class CampaignClaimRequest : AbstractPostRequest
{
    public CampaignClaimRequest(string aCampaignId)
        : base()
    {
        mResourceURL = string.Format(EResourceURL.CampaignClaim, aCampaignId);
        mResponseType = typeof(CampaignClaimResponse);
    }
}
