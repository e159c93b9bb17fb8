// Stand-in for UnityEngine.AssetBundle. A bundle file here is a zip archive of asset files in the form of Resources/
// (a prefab or a ScriptableObject as JSON, a text asset as a .txt/.json/.bytes... file, any other file an image or sound
// that loads as a blank placeholder of the type asked for); an asset is named by its path in the archive or its file
// name, without extension, in any case.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using UnityStubs;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		private static readonly string[] s_TextExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml" };
		private static readonly Dictionary<string, AssetBundle> s_Loaded = new Dictionary<string, AssetBundle>();

		private string m_Hash;
		private string m_Folder;
		private string[] m_Entries;
		private readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>();
		private bool m_Unloaded;

		private AssetBundle() { }

		// Opens a bundle from its bytes: null (and an error logged) when they are not a bundle or the same bundle is
		// already loaded, as Unity does.
		internal static AssetBundle FromBytes(byte[] bytes, string source)
		{
			string hash;
			using (MD5 md5 = MD5.Create()) hash = BitConverter.ToString(md5.ComputeHash(bytes)).Replace("-", "").ToLowerInvariant();
			if (s_Loaded.ContainsKey(hash))
			{
				Debug.LogError("The AssetBundle '" + source + "' can't be loaded because another AssetBundle with the same files is already loaded.");
				return null;
			}
			string folder = Path.Combine(Application.temporaryCachePath, "AssetBundles", hash);
			try
			{
				using (ZipArchive zip = new ZipArchive(new MemoryStream(bytes), ZipArchiveMode.Read))
				{
					if (!Directory.Exists(folder))
					{
						string tmp = folder + ".tmp";
						if (Directory.Exists(tmp)) Directory.Delete(tmp, true);
						zip.ExtractToDirectory(tmp);
						Directory.Move(tmp, folder);
					}
				}
			}
			catch (InvalidDataException)
			{
				Debug.LogError("The AssetBundle '" + source + "' could not be loaded because it is not a valid AssetBundle.");
				return null;
			}
			AssetBundle bundle = new AssetBundle { m_Hash = hash, m_Folder = folder, name = Path.GetFileNameWithoutExtension(source) };
			bundle.m_Entries = Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
				.Select(f => Path.GetRelativePath(folder, f).Replace('\\', '/')).OrderBy(f => f, StringComparer.Ordinal).ToArray();
			s_Loaded[hash] = bundle;
			return bundle;
		}

		public Object LoadAsset(string name, Type type)
		{
			if (m_Unloaded) { Debug.LogError("AssetBundle " + this.name + " was unloaded"); return null; }
			string entry = FindEntry(name, type);
			if (entry == null) return null;
			string key = entry + "|" + type.FullName;
			Object asset;
			if (!m_Assets.TryGetValue(key, out asset) || !asset.IsAlive)
			{
				asset = Read(entry, type);
				if (asset == null) return null;
				m_Assets[key] = asset;
			}
			if (asset is GameObject && typeof(Component).IsAssignableFrom(type)) return ((GameObject)asset).GetComponent(type);
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		// Closes the bundle; with true the objects loaded from it are destroyed too.
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (m_Unloaded) return;
			m_Unloaded = true;
			s_Loaded.Remove(m_Hash);
			if (unloadAllLoadedObjects)
				foreach (Object asset in m_Assets.Values) if (asset.IsAlive) EngineLoop.DestroyNow(asset);
			m_Assets.Clear();
		}

		private static bool IsFileKind(Type type)
		{
			return type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(TextAsset);
		}

		private string FindEntry(string name, Type type)
		{
			string wanted = name.Replace('\\', '/');
			IEnumerable<string> matches = m_Entries.Where(e =>
				string.Equals(e, wanted, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(WithoutExtension(e), WithoutExtension(wanted), StringComparison.OrdinalIgnoreCase)
				|| string.Equals(Path.GetFileNameWithoutExtension(e), wanted, StringComparison.OrdinalIgnoreCase));
			// Prefabs and assets for the object types, text for text assets, other files for art.
			return matches.OrderBy(e => Rank(e, type)).FirstOrDefault(e => Rank(e, type) < 3);
		}

		private static string WithoutExtension(string path)
		{
			string ext = Path.GetExtension(path);
			return ext.Length == 0 ? path : path.Substring(0, path.Length - ext.Length);
		}

		private static int Rank(string entry, Type type)
		{
			string ext = Path.GetExtension(entry).ToLowerInvariant();
			bool isText = s_TextExtensions.Contains(ext);
			if (type == typeof(TextAsset)) return isText ? 0 : 3;
			if (ext == ".prefab") return typeof(ScriptableObject).IsAssignableFrom(type) ? 3 : IsFileKind(type) ? 0 : 3;
			if (ext == ".asset") return IsFileKind(type) && type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type) ? 0 : 3;
			if (isText) return type == typeof(Object) ? 1 : 3;
			return IsFileKind(type) && type != typeof(Object) ? 3 : 2;
		}

		private Object Read(string entry, Type type)
		{
			string file = Path.Combine(m_Folder, entry);
			string assetName = WithoutExtension(entry);
			string ext = Path.GetExtension(entry).ToLowerInvariant();
			if (ext == ".prefab") return PrefabLoader.LoadPrefab(file, assetName);
			if (ext == ".asset") return PrefabLoader.LoadScriptableObject(file, assetName);
			if (s_TextExtensions.Contains(ext)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(assetName) };
			if (type.IsAbstract) return null;
			try
			{
				Object placeholder = (Object)Activator.CreateInstance(type, true);
				placeholder.name = Path.GetFileName(assetName);
				return placeholder;
			}
			catch (MissingMethodException) { return null; }
		}
	}
}
