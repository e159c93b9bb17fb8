/// <summary>
/// A purchase time limit; the shop keeps one per purchase under way.
/// </summary>
public class Timeout
{
}
