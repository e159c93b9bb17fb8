// Stand-in for UnityEngine.Material, Shader and Font: named shaders, materials holding their properties (colours,
// floats, textures) and render queue in memory; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed partial class Shader : Object
	{
		private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		private static readonly Dictionary<string, int> s_PropertyIds = new Dictionary<string, int>();

		// A blank placeholder (Resources.Load of a shader that is not there).
		private Shader() { }

		// Every shader name is taken as built in: the first Find makes it, later ones return the same shader.
		public static Shader Find(string name)
		{
			// Unity returns null for a name that matches no shader in the build.
			if (string.IsNullOrEmpty(name)) return null;
			Shader shader;
			if (!s_Shaders.TryGetValue(name, out shader) || shader == null)
			{
				shader = new Shader { name = name };
				// The queue is guessed from the name here; in Unity it comes from the shader's
				// Queue tag.
				if (name.Contains("Transparent")) shader.m_RenderQueue = 3000;
				s_Shaders[name] = shader;
			}
			return shader;
		}

		public static int PropertyToID(string name)
		{
			int id;
			if (!s_PropertyIds.TryGetValue(name, out id)) { id = s_PropertyIds.Count + 1; s_PropertyIds[name] = id; }
			return id;
		}

		internal static string PropertyName(int id)
		{
			foreach (KeyValuePair<string, int> p in s_PropertyIds) if (p.Value == id) return p.Key;
			return null;
		}

		internal int m_RenderQueue = 2000;
		public int renderQueue { get { return m_RenderQueue; } }
		public int maximumLOD { get; set; } = -1;
		public static int globalMaximumLOD { get; set; } = -1;
		/// <summary>
		/// Always true here; in Unity it depends on whether the shader runs on the current graphics
		/// hardware.
		/// </summary>
		public bool isSupported { get { return true; } }
	}

	public partial class Material : Object
	{
		private Shader m_Shader;
		private int m_RenderQueue = -1;
		private Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		private Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		private Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
		private Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();
		// Instantiate copies an asset member by member: a copy takes its own tables before its first change.
		private Material m_TablesOwner;

		private void OwnTables()
		{
			if (ReferenceEquals(m_TablesOwner, this)) return;
			m_TablesOwner = this;
			m_Colors = new Dictionary<string, Color>(m_Colors);
			m_Floats = new Dictionary<string, float>(m_Floats);
			m_Textures = new Dictionary<string, Texture>(m_Textures);
			m_Offsets = new Dictionary<string, Vector2>(m_Offsets);
			m_Scales = new Dictionary<string, Vector2>(m_Scales);
		}

		// A blank placeholder (Resources.Load of a material that is not there).
		private Material() : this(Shader.Find("Standard")) { }
		public Material(Shader shader)
		{
			m_TablesOwner = this;
			m_Shader = shader;
			name = shader == null ? "" : shader.name;
		}
		public Material(Material source)
		{
			m_TablesOwner = this;
			m_Shader = source.m_Shader;
			m_RenderQueue = source.m_RenderQueue;
			name = source.name;
			foreach (KeyValuePair<string, Color> p in source.m_Colors) m_Colors[p.Key] = p.Value;
			foreach (KeyValuePair<string, float> p in source.m_Floats) m_Floats[p.Key] = p.Value;
			foreach (KeyValuePair<string, Texture> p in source.m_Textures) m_Textures[p.Key] = p.Value;
			foreach (KeyValuePair<string, Vector2> p in source.m_Offsets) m_Offsets[p.Key] = p.Value;
			foreach (KeyValuePair<string, Vector2> p in source.m_Scales) m_Scales[p.Key] = p.Value;
		}

		public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
		// -1 means the shader's queue.
		public int renderQueue
		{
			get { return m_RenderQueue >= 0 ? m_RenderQueue : (m_Shader == null ? 2000 : m_Shader.renderQueue); }
			set { m_RenderQueue = value; }
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		/// <summary>
		/// This is true here only for a colour, float or texture that was set on this material or
		/// copied in; Unity asks whether the shader declares the property, whether or not it was
		/// set.
		/// </summary>
		public bool HasProperty(string name) { return m_Colors.ContainsKey(name) || m_Floats.ContainsKey(name) || m_Textures.ContainsKey(name); }
		public bool HasProperty(int nameID) { return HasProperty(Shader.PropertyName(nameID) ?? ""); }

		public void SetColor(string name, Color value) { OwnTables(); m_Colors[name] = value; }
		public void SetColor(int nameID, Color value) { SetColor(Shader.PropertyName(nameID) ?? "", value); }
		public Color GetColor(string name) { Color c; return m_Colors.TryGetValue(name, out c) ? c : Color.white; }
		public Color GetColor(int nameID) { return GetColor(Shader.PropertyName(nameID) ?? ""); }

		public void SetFloat(string name, float value) { OwnTables(); m_Floats[name] = value; }
		public void SetFloat(int nameID, float value) { SetFloat(Shader.PropertyName(nameID) ?? "", value); }
		public float GetFloat(string name) { float f; return m_Floats.TryGetValue(name, out f) ? f : 0f; }
		public float GetFloat(int nameID) { return GetFloat(Shader.PropertyName(nameID) ?? ""); }
		public void SetInt(string name, int value) { SetFloat(name, value); }
		public int GetInt(string name) { return (int)GetFloat(name); }

		public void SetTexture(string name, Texture value) { OwnTables(); m_Textures[name] = value; }
		public void SetTexture(int nameID, Texture value) { SetTexture(Shader.PropertyName(nameID) ?? "", value); }
		public Texture GetTexture(string name) { Texture t; return m_Textures.TryGetValue(name, out t) ? t : null; }
		public Texture GetTexture(int nameID) { return GetTexture(Shader.PropertyName(nameID) ?? ""); }

		public void SetTextureOffset(string name, Vector2 value) { OwnTables(); m_Offsets[name] = value; }
		public Vector2 GetTextureOffset(string name) { Vector2 v; return m_Offsets.TryGetValue(name, out v) ? v : Vector2.zero; }
		public void SetTextureScale(string name, Vector2 value) { OwnTables(); m_Scales[name] = value; }
		public Vector2 GetTextureScale(string name) { Vector2 v; return m_Scales.TryGetValue(name, out v) ? v : Vector2.one; }

		/// <summary>
		/// Texture offsets and scales are left as they were here; Unity copies them along with the
		/// texture properties.
		/// </summary>
		public void CopyPropertiesFromMaterial(Material mat)
		{
			OwnTables();
			foreach (KeyValuePair<string, Color> p in mat.m_Colors) m_Colors[p.Key] = p.Value;
			foreach (KeyValuePair<string, float> p in mat.m_Floats) m_Floats[p.Key] = p.Value;
			foreach (KeyValuePair<string, Texture> p in mat.m_Textures) m_Textures[p.Key] = p.Value;
		}
	}

	public sealed partial class Font : Object
	{
		// A blank placeholder (Resources.Load of a font that is not there).
		private Font() { }
		public Font(string name) { this.name = name; }
	}
}
