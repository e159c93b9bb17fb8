/// <summary>
/// Empty response type for the consume power-up call; it adds nothing to AbstractResponse.
/// </summary>
public class ConsumePowerUpResponse : AbstractResponse
{
    public ConsumePowerUpResponse()
    {
    }
}
