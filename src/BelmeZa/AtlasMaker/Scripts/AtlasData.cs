/*
 * Asset describing one generated atlas: its texture reference, sprite entries, pixels per unit,
 * packer and generation state. GetSize returns the texture's width and height, or a zero vector
 * when the target is missing or not a Texture2D.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
    public class AtlasData : ScriptableObject
    {
        public int m_PixelUnits = 100;
        public string m_AtlasConfig = string.Empty;
        public string m_PackerType = string.Empty;
        public RData m_Texture;
        public List<SpriteData> m_Sprites = new List<SpriteData>();
        public AtlasGenerationState m_State;
        [System.NonSerialized] public int m_UseCount; // Don't serialize this value

        public Vector2 GetSize()
        {
            Texture2D lTexture = m_Texture.target as Texture2D;
            return lTexture ? new Vector2(lTexture.width, lTexture.height) : default(Vector2);
        }
    }
}
