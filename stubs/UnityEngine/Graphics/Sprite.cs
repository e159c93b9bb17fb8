// Stand-in for UnityEngine.Sprite and UnityEngine.Sprites.DataUtility: a rectangle of a texture with pivot, pixels per unit and border.
using System;

namespace UnityEngine
{
	public sealed partial class Sprite : Object
	{
		private Texture2D m_Texture;
		private Rect m_Rect;
		private Vector2 m_Pivot;
		private float m_PixelsPerUnit = 100f;
		private Vector4 m_Border;

		// A blank placeholder (Resources.Load of a sprite that is not there): a 2x2 texture, pivot in the centre.
		private Sprite() : this(new Texture2D(2, 2), new Rect(0f, 0f, 2f, 2f), new Vector2(1f, 1f), 100f, new Vector4(0f, 0f, 0f, 0f)) { }
		private Sprite(Texture2D texture, Rect rect, Vector2 pivotPixels, float pixelsPerUnit, Vector4 border)
		{
			m_Texture = texture;
			m_Rect = rect;
			m_Pivot = pivotPixels;
			m_PixelsPerUnit = pixelsPerUnit;
			m_Border = border;
		}

		// pivot is normalized (0..1) over the rect, as Unity takes it.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, new Vector4(0f, 0f, 0f, 0f)); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, new Vector4(0f, 0f, 0f, 0f)); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) { return Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, new Vector4(0f, 0f, 0f, 0f)); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) { return Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, new Vector4(0f, 0f, 0f, 0f)); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
		{
			if (texture == null) { Debug.LogError("Sprite.Create: texture is null"); return null; }
			if (rect.x < 0f || rect.y < 0f || rect.xMax > texture.width || rect.yMax > texture.height)
			{
				Debug.LogError("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ") from a " + texture.width + "x" + texture.height + " texture.");
				return null;
			}
			if (pixelsPerUnit <= 0f) pixelsPerUnit = 100f;
			return new Sprite(texture, rect, new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit, border);
		}

		public Texture2D texture { get { return m_Texture; } }
		public Rect rect { get { return m_Rect; } }
		public Rect textureRect { get { return m_Rect; } }
		// In pixels from the rect's bottom-left corner.
		public Vector2 pivot { get { return m_Pivot; } }
		public float pixelsPerUnit { get { return m_PixelsPerUnit; } }
		// left, bottom, right, top in pixels.
		public Vector4 border { get { return m_Border; } }
		// In local units: the rect around the pivot.
		public Bounds bounds
		{
			get
			{
				Vector3 size = new Vector3(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit, 0.2f);
				Vector3 center = new Vector3((m_Rect.width * 0.5f - m_Pivot.x) / m_PixelsPerUnit, (m_Rect.height * 0.5f - m_Pivot.y) / m_PixelsPerUnit, 0f);
				return new Bounds(center, size);
			}
		}
	}
}

namespace UnityEngine.Sprites
{
	public sealed class DataUtility
	{
		// UVs of the sprite's rect inside its border (x = left, y = bottom, z = right, w = top).
		public static Vector4 GetInnerUV(Sprite sprite)
		{
			Texture2D tex = sprite.texture;
			if (tex == null || tex.width == 0 || tex.height == 0) return new Vector4(0f, 0f, 0f, 0f);
			Rect r = sprite.textureRect;
			Vector4 b = sprite.border;
			return new Vector4((r.x + b.x) / tex.width, (r.y + b.y) / tex.height, (r.xMax - b.z) / tex.width, (r.yMax - b.w) / tex.height);
		}
	}
}
