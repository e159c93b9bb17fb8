/*
 * Asset-held sprite settings: default shader, screen-resolution use, pixels per unit, power-of-two
 * forcing.
 */
using UnityEngine;

namespace BelmeZa
{
	public class MultiSpriteConfig : ScriptableObject
	{
		public Shader m_DefaultShader;
		public bool m_UseScreenResolution = false;
		public float m_PixelPerUnit = 100;
		public bool m_ForcePowerOfTwo = true;
	}
}
