// Stand-in for uGUI's drawable side: UnityEngine.UI Graphic/MaskableGraphic/Image/RawImage/Text, UIVertex, VertexHelper, CanvasScaler, GraphicRaycaster.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] protected Color m_Color = Color.white;
		[SerializeField] private bool m_RaycastTarget = true;
		private bool m_VertsDirty;
		private Mesh m_Mesh;
		private Coroutine m_ColorTween;

		public virtual Color color
		{
			get { return m_Color; }
			set { if (m_Color == value) return; m_Color = value; SetVerticesDirty(); }
		}
		public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
		public CanvasRenderer canvasRenderer
		{
			get
			{
				CanvasRenderer r = GetComponent<CanvasRenderer>();
				return r != null ? r : gameObject.AddComponent<CanvasRenderer>();
			}
		}

		/// <summary>
		/// Marks only the vertices dirty; Unity's SetAllDirty also marks layout and material dirty.
		/// </summary>
		public virtual void SetAllDirty() { SetVerticesDirty(); }
		public virtual void SetVerticesDirty()
		{
			m_VertsDirty = true;
			CanvasUpdate.Register(this);
		}

		protected override void OnEnable() { base.OnEnable(); SetAllDirty(); }
		protected override void OnDisable() { CanvasUpdate.Unregister(this); base.OnDisable(); }

		// The canvas rebuild: the geometry of a dirty graphic is made again.
		internal void Rebuild()
		{
			if (!m_VertsDirty || !IsActive()) return;
			m_VertsDirty = false;
			if (m_Mesh == null) m_Mesh = new Mesh();
			// The rebuilt mesh stays private to this graphic and is passed nowhere, whereas Unity
			// hands its rebuilt mesh to the CanvasRenderer with SetMesh to be drawn.
			OnPopulateMesh(m_Mesh);
		}

		// One quad over the rect, in the graphic's colour.
		protected virtual void OnPopulateMesh(Mesh m)
		{
			Rect r = rectTransform != null ? rectTransform.rect : new Rect(0f, 0f, 0f, 0f);
			Color32 c = color;
			using (VertexHelper vh = new VertexHelper())
			{
				vh.AddUIVertexQuad(new[]
				{
					Vertex(new Vector3(r.xMin, r.yMin), c, new Vector2(0f, 0f)),
					Vertex(new Vector3(r.xMin, r.yMax), c, new Vector2(0f, 1f)),
					Vertex(new Vector3(r.xMax, r.yMax), c, new Vector2(1f, 1f)),
					Vertex(new Vector3(r.xMax, r.yMin), c, new Vector2(1f, 0f)),
				});
				vh.FillMesh(m);
			}
		}

		private static UIVertex Vertex(Vector3 position, Color32 color, Vector2 uv)
		{
			UIVertex v = UIVertex.simpleVert;
			v.position = position;
			v.color = color;
			v.uv0 = uv;
			return v;
		}

		// Tweens the colour the canvas renderer draws with (the graphic's own colour stays).
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
		{
			CanvasRenderer cr = canvasRenderer;
			Color from = cr.GetColor();
			if (!useAlpha) targetColor.a = from.a;
			if (m_ColorTween != null) { StopCoroutine(m_ColorTween); m_ColorTween = null; }
			if (duration <= 0f || !isActiveAndEnabled) { cr.SetColor(targetColor); return; }
			m_ColorTween = StartCoroutine(ColorTween(cr, from, targetColor, duration, ignoreTimeScale));
		}

		private IEnumerator ColorTween(CanvasRenderer cr, Color from, Color to, float duration, bool ignoreTimeScale)
		{
			float elapsed = 0f;
			while (elapsed < duration)
			{
				elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
				float t = Mathf.Clamp01(elapsed / duration);
				cr.SetColor(new Color(Mathf.Lerp(from.r, to.r, t), Mathf.Lerp(from.g, to.g, t), Mathf.Lerp(from.b, to.b, t), Mathf.Lerp(from.a, to.a, t)));
				yield return null;
			}
			m_ColorTween = null;
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	/// <summary>
	/// Sprite, type and fillAmount only mark the graphic dirty here; with no OnPopulateMesh
	/// override it still builds Graphic's plain coloured quad, where Unity's Image draws the sprite
	/// simple, sliced, tiled or filled.
	/// </summary>
	public class Image : MaskableGraphic
	{
		public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }

		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private Type m_Type = Type.Simple;
		[SerializeField] private float m_FillAmount = 1f;
		private Sprite m_OverrideSprite;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { if (ReferenceEquals(m_Sprite, value)) return; m_Sprite = value; SetAllDirty(); }
		}
		public Sprite overrideSprite
		{
			get { return m_OverrideSprite == null ? sprite : m_OverrideSprite; }
			set { if (ReferenceEquals(m_OverrideSprite, value)) return; m_OverrideSprite = value; SetAllDirty(); }
		}
		public Type type { get { return m_Type; } set { if (m_Type == value) return; m_Type = value; SetVerticesDirty(); } }
		public float fillAmount { get { return m_FillAmount; } set { value = Mathf.Clamp01(value); if (m_FillAmount == value) return; m_FillAmount = value; SetVerticesDirty(); } }
	}

	/// <summary>
	/// Texture and uvRect never reach the geometry here, which stays Graphic's plain quad; Unity's
	/// RawImage maps the texture over its rect through uvRect.
	/// </summary>
	public class RawImage : MaskableGraphic
	{
		[SerializeField] private Texture m_Texture;
		[SerializeField] private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

		public Texture texture { get { return m_Texture; } set { if (ReferenceEquals(m_Texture, value)) return; m_Texture = value; SetAllDirty(); } }
		public Rect uvRect { get { return m_UVRect; } set { if (m_UVRect == value) return; m_UVRect = value; SetVerticesDirty(); } }
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] protected string m_Text = "";

		public virtual string text
		{
			get { return m_Text; }
			set { value = value ?? ""; if (m_Text == value) return; m_Text = value; SetVerticesDirty(); }
		}

		// No font here: a text draws no glyphs.
		protected override void OnPopulateMesh(Mesh m) { m.Clear(); }

		internal override string DescribeForScreen() { return "\"" + m_Text + "\""; }
	}

	public struct UIVertex
	{
		public Vector3 position;
		public Vector3 normal;
		public Vector4 tangent;
		public Color32 color;
		public Vector2 uv0;
		public Vector2 uv1;

		public static UIVertex simpleVert
		{
			get { return new UIVertex { position = Vector3.zero, normal = new Vector3(0f, 0f, -1f), tangent = new Vector4(1f, 0f, 0f, -1f), color = new Color32(255, 255, 255, 255), uv0 = Vector2.zero, uv1 = Vector2.zero }; }
		}
	}

	// Collects quads and writes them into a mesh.
	public class VertexHelper : IDisposable
	{
		private readonly List<UIVertex> m_Vertices = new List<UIVertex>();
		private readonly List<int> m_Indices = new List<int>();

		public int currentVertCount { get { return m_Vertices.Count; } }

		public void AddUIVertexQuad(UIVertex[] verts)
		{
			int start = m_Vertices.Count;
			for (int i = 0; i < 4; i++) m_Vertices.Add(verts[i]);
			m_Indices.AddRange(new[] { start, start + 1, start + 2, start + 2, start + 3, start });
		}

		public void FillMesh(Mesh mesh)
		{
			mesh.Clear();
			int n = m_Vertices.Count;
			Vector3[] positions = new Vector3[n];
			Color32[] colors = new Color32[n];
			Vector2[] uv0 = new Vector2[n];
			Vector2[] uv1 = new Vector2[n];
			Vector3[] normals = new Vector3[n];
			Vector4[] tangents = new Vector4[n];
			for (int i = 0; i < n; i++)
			{
				UIVertex v = m_Vertices[i];
				positions[i] = v.position; colors[i] = v.color; uv0[i] = v.uv0; uv1[i] = v.uv1; normals[i] = v.normal; tangents[i] = v.tangent;
			}
			mesh.vertices = positions;
			mesh.colors32 = colors;
			mesh.uv = uv0;
			mesh.uv2 = uv1;
			mesh.normals = normals;
			mesh.tangents = tangents;
			mesh.triangles = m_Indices.ToArray();
		}

		public void Clear() { m_Vertices.Clear(); m_Indices.Clear(); }
		public void Dispose() { Clear(); }
	}

	/// <summary>
	/// Only holds its settings; Unity's CanvasScaler sets the canvas scale factor from them, which
	/// nothing here does.
	/// </summary>
	public class CanvasScaler : UIBehaviour
	{
		[SerializeField] protected Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
		[SerializeField] protected float m_MatchWidthOrHeight;

		public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
		public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }
	}

	// Lets touches reach the graphics of its canvas; disabled, the canvas takes no input.
	public class GraphicRaycaster : BaseRaycaster
	{
	}

	// The dirty graphics, rebuilt once a frame before drawing or on Canvas.ForceUpdateCanvases.
	internal static class CanvasUpdate
	{
		private static readonly List<Graphic> s_Dirty = new List<Graphic>();

		internal static void Register(Graphic g) { if (!s_Dirty.Contains(g)) s_Dirty.Add(g); }
		internal static void Unregister(Graphic g) { s_Dirty.Remove(g); }

		internal static void PerformUpdate()
		{
			Graphic[] dirty = s_Dirty.ToArray();
			s_Dirty.Clear();
			foreach (Graphic g in dirty)
			{
				if (g == null) continue;
				try { g.Rebuild(); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}
	}
}

namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		[SerializeField] private Camera m_Camera;

		public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }

		public static void ForceUpdateCanvases() { UnityEngine.UI.CanvasUpdate.PerformUpdate(); }
	}

	// The colour a graphic is drawn with (crossfades act on it).
	public sealed class CanvasRenderer : Component
	{
		private Color m_Color = Color.white;

		public Color GetColor() { return m_Color; }
		public void SetColor(Color color) { m_Color = color; }
	}

	public sealed class CanvasGroup : Behaviour
	{
		[SerializeField] private float m_Alpha = 1f;
		[SerializeField] private bool m_Interactable = true;
		[SerializeField] private bool m_BlocksRaycasts = true;
		[SerializeField] private bool m_IgnoreParentGroups;

		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
		public bool ignoreParentGroups { get { return m_IgnoreParentGroups; } set { m_IgnoreParentGroups = value; } }
	}

	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}

	public static class RectTransformUtility
	{
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
			return cam.WorldToScreenPoint(worldPoint);
		}
	}
}
