// Stand-in for UnityEngine.Renderer, MeshRenderer and SpriteRenderer: materials (an own copy on first use of
// .material, as Unity makes), sorting, bounds from the mesh or sprite and the transform; nothing is drawn.
using System.Linq;

namespace UnityEngine
{
	public partial class Renderer : Component
	{
		// Unity's serialized fields, carried by Instantiate.
		[SerializeField] private bool m_Enabled = true;
		[SerializeField] private Material[] m_Materials = new Material[0];
		[SerializeField] private int m_SortingOrder;
		[SerializeField] private string m_SortingLayerName = "Default";
		private bool m_OwnMaterials;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		/// <summary>
		/// No camera culling happens in this stub, so isVisible only means enabled and active,
		/// whereas in Unity it tells whether any camera currently sees the renderer.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }
		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
		public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { Material[] m = m_Materials.Length == 0 ? new Material[1] : (Material[])m_Materials.Clone(); m[0] = value; m_Materials = m; m_OwnMaterials = false; }
		}
		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); m_OwnMaterials = false; }
		}

		// The first use of material(s) gives this renderer its own copies of the shared materials.
		public Material material
		{
			get { MakeOwnMaterials(); return sharedMaterial; }
			set { sharedMaterial = value; m_OwnMaterials = true; }
		}
		public Material[] materials
		{
			get { MakeOwnMaterials(); return sharedMaterials; }
			set { sharedMaterials = value; m_OwnMaterials = true; }
		}

		private void MakeOwnMaterials()
		{
			if (m_OwnMaterials) return;
			m_OwnMaterials = true;
			if (m_Materials.Length == 0) m_Materials = new[] { new Material(Shader.Find("Standard")) };
			m_Materials = m_Materials.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
		}

		// The local bounds of what is drawn, turned into world space through the transform.
		internal virtual Bounds LocalBounds { get { return new Bounds(); } }
		public Bounds bounds
		{
			get
			{
				Bounds local = LocalBounds;
				Vector3 e = local.extents;
				Vector3 min = Vector3.zero, max = Vector3.zero;
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
					Vector3 w = transform.TransformPoint(corner);
					if (i == 0) { min = w; max = w; continue; }
					min = new Vector3(Mathf.Min(min.x, w.x), Mathf.Min(min.y, w.y), Mathf.Min(min.z, w.z));
					max = new Vector3(Mathf.Max(max.x, w.x), Mathf.Max(max.y, w.y), Mathf.Max(max.z, w.z));
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}
	}

	public partial class MeshRenderer : Renderer
	{
		internal override Bounds LocalBounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				return filter == null || filter.sharedMesh == null ? new Bounds() : filter.sharedMesh.bounds;
			}
		}
	}

	public sealed partial class SpriteRenderer : Renderer
	{
		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private Color m_Color = Color.white;
		[SerializeField] private bool m_FlipX;
		[SerializeField] private bool m_FlipY;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
		public bool flipX { get { return m_FlipX; } set { m_FlipX = value; } }
		public bool flipY { get { return m_FlipY; } set { m_FlipY = value; } }

		internal override Bounds LocalBounds { get { return sprite == null ? new Bounds() : sprite.bounds; } }
	}
}
