/*
 * ScriptableObject asset holding the app version, the bundle root folder, the bundle manifest file
 * name and the names of bundles to include.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	public class AssetBundleSettings : ScriptableObject
	{
		public int mAppVersion = 0;
		public string m_AssetsBundleRoot = string.Empty;
		public string m_AssetsBundleName = "AssetsBundle-WindowsStandalone.bytes";
		public List<string> m_IncludedAssetbundles = new List<string>();
	}
}
