/*
 * Post request body for consuming power-ups. The list serializes under the "powerupId" key, and
 * the constructor names ConsumePowerUpResponse as the response type.
 */
using System.Collections.Generic;
using FullSerializer;

public class ConsumePowerUpRequest : AbstractPostRequest
{
    [fsProperty("powerupId")]
    public List<InventoryItem> PowerUpTemplateId;

    public ConsumePowerUpRequest()
    {
        mResourceURL = EResourceURL.InventoryConsumePowerUp;
        mResponseType = typeof(ConsumePowerUpResponse);
    }
}
