using UnityEngine.UI;

namespace BelmeZa
{
    /// <summary>
    /// A uGUI element whose sprite states come from an Igloo atlas.
    /// </summary>
    public interface ISpriteSwapOverride
    {
        SpriteState spriteState { get; set; }
        IAtlasIgloo GetAtlas { get; }
        void SetAtlas(IAtlasIgloo aAtlas);
    }
}
