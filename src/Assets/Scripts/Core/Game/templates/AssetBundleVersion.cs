/*
 * Serializable pair that links a client version string to an integer asset bundle version, listed
 * in ClientVersionConfig.assetBundlesVersion.
 */
using System;

namespace com.garrarel.slingo.templates
{
	[Serializable]
	public class AssetBundleVersion
	{
		public string clientVersion;

		public int assetBundleVersion;

		public override string ToString ()
		{
			return "[AssetBundleVersion clientVersion=\"" + clientVersion + "\", assetBundleVersion=\"" + assetBundleVersion + "\"]";
		}


	}
}
