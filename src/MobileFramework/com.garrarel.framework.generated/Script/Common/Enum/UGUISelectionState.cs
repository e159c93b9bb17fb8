namespace BelmeZa
{
    /// <summary>
    /// uGUI's Selectable.SelectionState as an int is sent by the Igloo selectables.
    /// </summary>
    public enum UGUISelectionState
    {
        Normal = 0,
        Highlighted = 1,
        Pressed = 2,
        Disabled = 3
    }
}
