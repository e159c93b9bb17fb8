/*
 * GET request for DynamicMatchConfigCommonStage that carries an opponent id; its reply holds a
 * single stage number.
 */
using FullSerializer;

public class DynamicStageRequest : AbstractGetRequest
{
    [fsProperty("opponentId")]
    public long opponentId;

    public DynamicStageRequest()
    {
        mResourceURL = EResourceURL.DynamicMatchConfigCommonStage;

        mResponseType = typeof(DynamicStageResponse);
    }
}
