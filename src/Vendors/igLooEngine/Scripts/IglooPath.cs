using System.IO;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// A path of the igLoo engine's files inside the Unity project ("Assets/..."), made of a parent path and a relative part.
	/// Paths under the Resources folder can be loaded with LoadResource.
	/// </summary>
	public class IglooPath
	{
		private const string ASSETS = "Assets";
		private const string RESOURCES_FOLDER = "Resources";

		static private readonly IglooPath s_Assets = new IglooPath(null, ASSETS);
		static private readonly IglooPath s_Resources = new IglooPath(s_Assets, RESOURCES_FOLDER);
		static private readonly IglooPath s_IglooResources = new IglooPath(s_Resources, "Igloo");

		//-- Folders --//
		static public readonly IglooPath SCRIPT = new IglooPath(s_Assets, "Scripts");

		//-- Configurations (assets under Resources/Igloo) --//
		static public readonly IglooPath SCREEN_RESOLUTION_CONFIG = new IglooPath(s_IglooResources, "ResolutionIglooConfig.asset");
		static public readonly IglooPath SCREEN_MANAGER_LAYER = new IglooPath(s_IglooResources, "LayerSettings.asset");
		static public readonly IglooPath RDATA_CONFIG = new IglooPath(s_IglooResources, "RDataConfig.asset");
		static public readonly IglooPath MULTISPRITE_CONFIG = new IglooPath(s_IglooResources, "MultiSpriteConfig.asset");

		private readonly IglooPath m_Parent;
		private readonly string m_RelativePath;

		internal IglooPath(IglooPath aParent, string aRelativePath)
		{
			m_Parent = aParent;
			m_RelativePath = aRelativePath.Replace('\\', '/').Trim('/');
		}

		/// <summary>
		/// The path from the project folder, e.g. "Assets/Resources/Igloo/LayerSettings.asset".
		/// </summary>
		public string ProjectRelative()
		{
			return m_Parent == null ? m_RelativePath : m_Parent.ProjectRelative() + "/" + m_RelativePath;
		}

		/// <summary>
		/// The file name, with its extension.
		/// </summary>
		public string FileName()
		{
			return Path.GetFileName(m_RelativePath);
		}

		/// <summary>
		/// The Resources path of the file (relative to the Resources folder, without extension), or null if it is not under Resources.
		/// </summary>
		private string ResourcePath()
		{
			string lProjectPath = ProjectRelative();
			string lResourcesRoot = s_Resources.ProjectRelative() + "/";
			if (!lProjectPath.StartsWith(lResourcesRoot))
			{
				return null;
			}
			string lPath = lProjectPath.Substring(lResourcesRoot.Length);
			string lExtension = Path.GetExtension(lPath);
			return lPath.Substring(0, lPath.Length - lExtension.Length);
		}

		/// <summary>
		/// Loads the asset at that path from Resources; null if it is not there.
		/// </summary>
		static public T LoadResource<T>(IglooPath aPath) where T : Object
		{
			string lResourcePath = aPath.ResourcePath();
			return lResourcePath == null ? null : Resources.Load<T>(lResourcePath);
		}
	}

	/// <summary>
	/// Building of igLoo paths.
	/// </summary>
	public static class IglooPathExtension
	{
		/// <summary>
		/// The path aRelativePath under aParent ('\' or '/' separated).
		/// </summary>
		static public IglooPath Create(IglooPath aParent, string aRelativePath)
		{
			return new IglooPath(aParent, aRelativePath);
		}
	}
}
