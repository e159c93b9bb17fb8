/// <summary>
/// Cheat entry kinds: None at 0, then Callback, Input, Toggle and ChoiceMenu.
/// </summary>
public enum ECheatType
{
    None,
    Callback,
    Input,
    Toggle,
    ChoiceMenu
}
