/// <summary>
/// Music identifiers; None, explicitly 0, is the only member and the default.
/// </summary>
public enum EMusicID
{
    None = 0,
}
