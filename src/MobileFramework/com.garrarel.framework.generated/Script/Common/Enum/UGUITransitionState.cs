namespace BelmeZa
{
    /// <summary>
    /// uGUI's Selectable.Transition (same names, parsed from it) plus the Igloo sprite swap with color.
    /// </summary>
    public enum UGUITransitionState
    {
        None,
        ColorTint,
        SpriteSwap,
        Animation,
        SpriteSwapAndColor
    }
}
