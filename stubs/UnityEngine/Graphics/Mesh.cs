// Stand-in for UnityEngine.Mesh and MeshFilter: vertex channels and sub-mesh triangles kept in memory; nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed partial class Mesh : Object
	{
		private Vector3[] m_Vertices = new Vector3[0];
		private Vector3[] m_Normals = new Vector3[0];
		private Vector4[] m_Tangents = new Vector4[0];
		private Vector2[] m_UV = new Vector2[0];
		private Vector2[] m_UV2 = new Vector2[0];
		private Color32[] m_Colors = new Color32[0];
		private List<int[]> m_SubMeshes = new List<int[]> { new int[0] };
		private Bounds m_Bounds;

		public Mesh() { }

		public int vertexCount { get { return m_Vertices.Length; } }
		// The getters hand out copies, as Unity's do.
		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); RecalculateBounds(); } }
		public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = Channel(value); } }
		public Vector4[] tangents { get { return (Vector4[])m_Tangents.Clone(); } set { m_Tangents = Channel(value); } }
		public Vector2[] uv { get { return (Vector2[])m_UV.Clone(); } set { m_UV = Channel(value); } }
		public Vector2[] uv2 { get { return (Vector2[])m_UV2.Clone(); } set { m_UV2 = Channel(value); } }
		public Color32[] colors32 { get { return (Color32[])m_Colors.Clone(); } set { m_Colors = Channel(value); } }
		public Color[] colors { get { return m_Colors.Select(c => (Color)c).ToArray(); } set { m_Colors = Channel(value == null ? null : value.Select(c => (Color32)c).ToArray()); } }
		public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

		// A channel must have one entry per vertex (or none).
		private T[] Channel<T>(T[] value)
		{
			if (value == null || value.Length == 0) return new T[0];
			if (value.Length != m_Vertices.Length)
			{
				Debug.LogError("Mesh.uv/normals/colors/tangents is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
				return new T[0];
			}
			return (T[])value.Clone();
		}

		public int subMeshCount
		{
			get { return m_SubMeshes.Count; }
			set
			{
				while (m_SubMeshes.Count < value) m_SubMeshes.Add(new int[0]);
				if (value >= 0 && m_SubMeshes.Count > value) m_SubMeshes.RemoveRange(value, m_SubMeshes.Count - value);
			}
		}

		public int[] triangles
		{
			get { return m_SubMeshes.SelectMany(t => t).ToArray(); }
			set { subMeshCount = 1; SetTriangles(value, 0); }
		}

		public int[] GetTriangles(int submesh) { return (int[])m_SubMeshes[submesh].Clone(); }
		public void SetTriangles(int[] triangles, int submesh)
		{
			if (submesh < 0 || submesh >= m_SubMeshes.Count) { Debug.LogError("Failed setting triangles. Submesh index is out of bounds."); return; }
			triangles = triangles ?? new int[0];
			if (triangles.Length % 3 != 0) { Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3."); return; }
			if (triangles.Any(i => i < 0 || i >= m_Vertices.Length)) { Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices."); return; }
			m_SubMeshes[submesh] = (int[])triangles.Clone();
		}
		public void SetTriangles(List<int> triangles, int submesh) { SetTriangles(triangles.ToArray(), submesh); }

		public void SetVertices(List<Vector3> inVertices) { vertices = inVertices.ToArray(); }
		public void SetNormals(List<Vector3> inNormals) { normals = inNormals.ToArray(); }
		public void SetTangents(List<Vector4> inTangents) { tangents = inTangents.ToArray(); }
		public void SetColors(List<Color32> inColors) { colors32 = inColors.ToArray(); }
		/// <summary>
		/// Only channels 0 and 1 are stored, and any other channel is dropped without a message,
		/// unlike Unity, which keeps up to eight UV channels.
		/// </summary>
		public void SetUVs(int channel, List<Vector2> uvs)
		{
			if (channel == 0) uv = uvs.ToArray();
			else if (channel == 1) uv2 = uvs.ToArray();
		}

		public void Clear() { Clear(true); }
		/// <summary>
		/// keepVertexLayout is ignored in this stub, while in Unity it decides whether the vertex
		/// attribute layout survives the clear.
		/// </summary>
		public void Clear(bool keepVertexLayout)
		{
			m_Vertices = new Vector3[0];
			m_Normals = new Vector3[0];
			m_Tangents = new Vector4[0];
			m_UV = new Vector2[0];
			m_UV2 = new Vector2[0];
			m_Colors = new Color32[0];
			for (int i = 0; i < m_SubMeshes.Count; i++) m_SubMeshes[i] = new int[0];
			m_Bounds = new Bounds();
		}

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0) { m_Bounds = new Bounds(); return; }
			Vector3 min = m_Vertices[0], max = m_Vertices[0];
			foreach (Vector3 v in m_Vertices)
			{
				min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
				max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
			}
			m_Bounds = new Bounds((min + max) * 0.5f, max - min);
		}
	}

	public sealed partial class MeshFilter : Component
	{
		[SerializeField] private Mesh m_Mesh;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
		// Unity makes the filter's own mesh on first use.
		public Mesh mesh
		{
			// An existing shared mesh is returned as it is here, unlike Unity, which hands back a
			// copy on first use so that edits don't reach other filters sharing that mesh.
			get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; }
			set { sharedMesh = value; }
		}
	}
}
