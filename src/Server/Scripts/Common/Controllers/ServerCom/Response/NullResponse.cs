/// <summary>
/// Response type adding no fields or members to AbstractResponse.
/// </summary>
public class NullResponse : AbstractResponse
{
}
