namespace BelmeZa
{
    /// <summary>
    /// An Igloo uGUI image that takes its sprite from an atlas and redraws itself from it.
    /// </summary>
    public interface IImageOverride
    {
        void SetAtlas(IAtlasIgloo aAtlas);
        void Refresh();
    }
}
