namespace BelmeZa
{
    /// <summary>
    /// An Igloo uGUI selectable (button, toggle, slider, scrollbar) that linked images follow.
    /// </summary>
    public interface ISpriteSelectableOverride : ISelectable, ISpriteSwapOverride
    {
        bool interactable { get; }
    }
}
