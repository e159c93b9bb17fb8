/// <summary>
/// Welcome screen state with a single value, DEFAULT, at 0.
/// </summary>
public enum EWelcomeScreenState
{
    DEFAULT,
}
