// Stand-in for UnityEngine.Resources: reads the asset files of Resources/ (prefabs and ScriptableObjects as JSON,
// text assets as files); art that is not there is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityStubs;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
		private static readonly string[] s_TextExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml" };

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset = LoadAsset(path, systemTypeInstance);
			if (asset is GameObject && typeof(Component).IsAssignableFrom(systemTypeInstance)) return ((GameObject)asset).GetComponent(systemTypeInstance);
			if (asset != null && !systemTypeInstance.IsInstanceOfType(asset)) return null;
			return asset;
		}

		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			// Loads at once and completes the request before returning it, where Unity's request
			// finishes over later frames.
			ResourceRequest r = new ResourceRequest { m_Asset = Load(path, type) };
			r.Complete();
			return r;
		}

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
		public static Object[] LoadAll(string path, Type type)
		{
			string dir = Path.Combine(Assets.Root, path);
			if (!Directory.Exists(dir)) return new Object[0];
			List<Object> result = new List<Object>();
			foreach (string file in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
			{
				string rel = Path.Combine(path, Path.GetFileNameWithoutExtension(file)).Replace('\\', '/');
				Object o = Load(rel, type);
				if (o != null && !result.Contains(o)) result.Add(o);
			}
			return result.ToArray();
		}

		public static T[] FindObjectsOfTypeAll<T>() where T : Object { return FindObjectsOfTypeAll(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> result = new List<Object>(Object.FindObjectsOfType(type));
			foreach (GameObject go in EngineLoop.AllSceneObjects())
				foreach (Component c in go.m_Components)
					if (type.IsInstanceOfType(c) && !result.Contains(c)) result.Add(c);
			result.AddRange(s_Cache.Values.Where(o => type.IsInstanceOfType(o) && o.IsAlive && !result.Contains(o)));
			return result.ToArray();
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (string key in s_Cache.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToArray()) s_Cache.Remove(key);
		}
		/// <summary>
		/// Frees nothing here and completes at once; Unity unloads the assets that nothing
		/// references any more.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { AsyncOperation op = new AsyncOperation(); op.Complete(); return op; }

		private static Object LoadAsset(string path, Type type)
		{
			string key = path + "|" + Kind(type);
			Object cached;
			if (s_Cache.TryGetValue(key, out cached) && cached.IsAlive) return cached;
			Object asset = ReadAsset(path, type);
			if (asset != null) s_Cache[key] = asset;
			return asset;
		}

		private static string Kind(Type type)
		{
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(TextAsset)) return "file";
			return type.FullName;
		}

		private static Object ReadAsset(string path, Type type)
		{
			string basePath = Path.Combine(Assets.Root, path);
			bool wantsFile = Kind(type) == "file";
			if (wantsFile && type != typeof(TextAsset) && File.Exists(basePath + ".prefab") && !typeof(ScriptableObject).IsAssignableFrom(type))
				return PrefabLoader.LoadPrefab(basePath + ".prefab", path);
			if (wantsFile && type != typeof(TextAsset) && File.Exists(basePath + ".asset"))
				return PrefabLoader.LoadScriptableObject(basePath + ".asset", path);
			if (type == typeof(Object) || type == typeof(TextAsset))
				foreach (string ext in s_TextExtensions)
					if (File.Exists(basePath + ext))
						return new TextAsset(File.ReadAllBytes(basePath + ext)) { name = Path.GetFileName(path) };
			if (wantsFile || type.IsAbstract) return null;
			// Art, sound and materials: a blank placeholder.
			try
			{
				// For these types any path gives a new empty object named after it, whether or not
				// a file is there; Unity's Resources.Load returns null for a path with no asset.
				Object placeholder = (Object)Activator.CreateInstance(type, true);
				placeholder.name = Path.GetFileName(path);
				return placeholder;
			}
			catch (MissingMethodException) { return null; }
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object m_Asset;
		public Object asset { get { return m_Asset; } }
	}
}

namespace UnityStubs
{
	// Where the asset files are: Unity's Assets/Resources.
	public static class Assets
	{
		private static string s_Root;
		public static string Root
		{
			get
			{
				if (s_Root != null) return s_Root;
				string dir = AppContext.BaseDirectory;
				while (dir != null && !File.Exists(Path.Combine(dir, "Resources", "Boot.prefab")) && !Directory.Exists(Path.Combine(dir, ".git")) && !File.Exists(Path.Combine(dir, ".git")))
					dir = Directory.GetParent(dir)?.FullName;
				s_Root = dir == null ? "Resources" : Path.Combine(dir, "Resources");
				return s_Root;
			}
			set { s_Root = value; }
		}
	}
}
