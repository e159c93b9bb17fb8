// Stand-in for UnityEngine.Renderer, MeshRenderer and SpriteRenderer: materials (an own copy on first use of
// .material, as Unity makes), sorting, bounds from the mesh or sprite and the transform; nothing is drawn.
using System.Linq;

namespace UnityEngine
{
	public partial class Renderer : Component
	{
		private Material[] m_SharedMaterials = new Material[0];
		private bool m_OwnMaterials;

		public bool enabled { get; set; } = true;
		public bool isVisible { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";

		public Material sharedMaterial
		{
			get { return m_SharedMaterials.Length > 0 ? m_SharedMaterials[0] : null; }
			set { if (m_SharedMaterials.Length == 0) m_SharedMaterials = new Material[1]; m_SharedMaterials[0] = value; m_OwnMaterials = false; }
		}
		public Material[] sharedMaterials
		{
			get { return (Material[])m_SharedMaterials.Clone(); }
			set { m_SharedMaterials = value == null ? new Material[0] : (Material[])value.Clone(); m_OwnMaterials = false; }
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
			if (m_SharedMaterials.Length == 0) m_SharedMaterials = new[] { new Material(Shader.Find("Standard")) };
			m_SharedMaterials = m_SharedMaterials.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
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
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }

		internal override Bounds LocalBounds { get { return sprite == null ? new Bounds() : sprite.bounds; } }
	}
}
