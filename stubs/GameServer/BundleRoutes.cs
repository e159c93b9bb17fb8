// Stand-in for the game's asset-bundle CDN (ClientVersionConfig.cdnPath, here this server's /cdn): per bundle version
// V{n}, the manifest "AssetsBundle-{platform}.bytes" (the game's AssetBundleData in its binary save format) and the
// bundle files it lists, each a zip of the asset files of one folder of AssetBundles/V{n}/ (the folder names the bundle).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class GameServerHost
	{
		private const string CdnPrefix = "/cdn/assetbundle/";
		private string m_BundlesFolder;
		private readonly Dictionary<string, byte[]> m_BuiltBundles = new Dictionary<string, byte[]>();

		// The folder of V{n}/<bundle>/ asset files; found above the running program unless set.
		public string BundlesFolder
		{
			get
			{
				if (m_BundlesFolder != null) return m_BundlesFolder;
				string dir = AppContext.BaseDirectory;
				while (dir != null && !Directory.Exists(Path.Combine(dir, "AssetBundles")))
					dir = Directory.GetParent(dir)?.FullName;
				m_BundlesFolder = Path.Combine(dir ?? ".", "AssetBundles");
				return m_BundlesFolder;
			}
			set { m_BundlesFolder = value; }
		}

		private void RegisterBundleRoutes()
		{
			// The client version template names the CDN; the shipped one leaves it empty: the CDN is this server.
			Route("GET", "/templates/ClientVersionConfig.json", c =>
			{
				JObject config = ReadTemplateFile("ClientVersionConfig.json");
				if (string.IsNullOrEmpty((string)config["cdnPath"])) config["cdnPath"] = Url + "/cdn";
				return config;
			});
		}

		// GET /cdn/assetbundle/V{n}/AssetsBundle-{platform}.bytes and /cdn/assetbundle/V{n}/{bundle}-{n}.assetbundle.
		private bool AnswerBundleFile(HttpListenerContext ctx, string path)
		{
			if (ctx.Request.HttpMethod != "GET" || !path.StartsWith(CdnPrefix, StringComparison.Ordinal)) return false;
			string[] parts = path.Substring(CdnPrefix.Length).Split('/');
			byte[] bytes = null;
			int version;
			if (parts.Length == 2 && parts[0].StartsWith("V") && int.TryParse(parts[0].Substring(1), out version) && Directory.Exists(VersionFolder(version)))
			{
				lock (m_Lock)
				{
					if (parts[1].StartsWith("AssetsBundle-", StringComparison.Ordinal) && parts[1].EndsWith(".bytes", StringComparison.Ordinal)) bytes = Manifest(version);
					else
					{
						string key = BundleKeys(version).FirstOrDefault(k => string.Equals(BundlePath(k, version), parts[1], StringComparison.OrdinalIgnoreCase));
						if (key != null) bytes = Bundle(key, version);
					}
				}
			}
			ctx.Response.StatusCode = bytes == null ? 404 : 200;
			ctx.Response.ContentType = "application/octet-stream";
			bytes = bytes ?? Encoding.UTF8.GetBytes("No file " + path);
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
			return true;
		}

		private string VersionFolder(int version) { return Path.Combine(BundlesFolder, "V" + version); }

		private IEnumerable<string> BundleKeys(int version)
		{
			return Directory.GetDirectories(VersionFolder(version)).Select(Path.GetFileName).OrderBy(k => k, StringComparer.Ordinal);
		}

		// The bundle's file name: the game takes its key as the part before the last '-'.
		private static string BundlePath(string key, int version) { return key + "-" + version + ".assetbundle"; }

		// The zip of the folder's files (fixed dates and order, so the same files give the same bytes and MD5).
		private byte[] Bundle(string key, int version)
		{
			byte[] bytes;
			string id = version + "/" + key;
			if (m_BuiltBundles.TryGetValue(id, out bytes)) return bytes;
			string folder = Path.Combine(VersionFolder(version), key);
			MemoryStream stream = new MemoryStream();
			using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
			{
				foreach (string file in AssetFiles(folder))
				{
					ZipArchiveEntry entry = zip.CreateEntry(Path.GetRelativePath(folder, file).Replace('\\', '/'));
					entry.LastWriteTime = new DateTimeOffset(1980, 1, 1, 0, 0, 0, TimeSpan.Zero);
					using (Stream s = entry.Open()) s.Write(File.ReadAllBytes(file));
				}
			}
			bytes = stream.ToArray();
			m_BuiltBundles[id] = bytes;
			return bytes;
		}

		private static IEnumerable<string> AssetFiles(string folder)
		{
			return Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal);
		}

		// AssetBundleData as the game writes it (OptimizedSerialization: a class is a present flag, its version, its
		// fields; a string a present flag and the string; a list its count and items).
		private byte[] Manifest(int version)
		{
			List<string> keys = BundleKeys(version).ToList();
			MemoryStream stream = new MemoryStream();
			BinaryWriter w = new BinaryWriter(stream);
			ClassHeader(w, 1);
			w.Write(keys.Sum(k => Bundle(k, version).Length));	// m_TotalSize
			w.Write(keys.Count);									// m_AssetBundleInfos
			foreach (string key in keys)
			{
				byte[] bundle = Bundle(key, version);
				ClassHeader(w, 0);
				Str(w, BundlePath(key, version));
				w.Write(version);
				w.Write(bundle.Length);
				using (MD5 md5 = MD5.Create()) Str(w, string.Concat(md5.ComputeHash(bundle).Select(b => b.ToString("x2"))));
				w.Write(false);		// m_LinkedToStreamedScene
				w.Write(false);		// valid (the client's own flag)
				w.Write(0);			// m_StreamedSceneSize
				Str(w, null);		// m_SceneMD5
				// m_BundleData: an RData (guid "<bundle>/<asset>") per asset file
				string folder = Path.Combine(VersionFolder(version), key);
				List<string> files = AssetFiles(folder).ToList();
				w.Write(files.Count);
				foreach (string file in files)
				{
					string name = Path.GetFileNameWithoutExtension(file);
					ClassHeader(w, 0);
					ClassHeader(w, 0);
					Str(w, key + "/" + name);
					ClassHeader(w, 0);
					Str(w, key);
					Str(w, name);
					Str(w, AssetType(Path.GetExtension(file)));
					Str(w, string.Empty);	// m_StreamedSceneFile
				}
			}
			w.Write(0);				// m_MinimumAppVersion
			w.Write(version);		// m_BundleVersion
			w.Write(0);				// m_RemovedBundles
			return stream.ToArray();
		}

		private static void ClassHeader(BinaryWriter w, int version) { w.Write(true); w.Write(version); }

		private static void Str(BinaryWriter w, string s)
		{
			w.Write(s != null);
			if (s != null) w.Write(s);
		}

		// The engine type an asset file loads as.
		private static string AssetType(string extension)
		{
			switch (extension.ToLowerInvariant())
			{
				case ".prefab": return "UnityEngine.GameObject, UnityStubs";
				case ".asset": return "UnityEngine.ScriptableObject, UnityStubs";
				case ".wav": case ".ogg": case ".mp3": return "UnityEngine.AudioClip, UnityStubs";
				case ".txt": case ".json": case ".bytes": return "UnityEngine.TextAsset, UnityStubs";
				default: return "UnityEngine.Texture2D, UnityStubs";
			}
		}
	}
}
