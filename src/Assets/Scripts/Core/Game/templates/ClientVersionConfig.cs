/*
 * Version data as a Template: minimum, current and maximum client version strings, per-platform
 * app links, a CDN path, and the asset bundle versions that match client versions.
 */
using System;
using FullSerializer;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;

namespace com.garrarel.slingo.templates
{
    [Serializable]
    public class ClientVersionConfig : Template
    {
		public string minimumVersion;
		public string currentVersion;
		public string maximumVersion;
		public string androidAppUrl;
		public string iOSAppUrl;
		public string cdnPath; 

		/// <summary>
		/// Each entry pairs a clientVersion string with its integer assetBundleVersion.
		/// </summary>
		public List<AssetBundleVersion> assetBundlesVersion;

		public override string ToString ()
		{
			return "[ClientVersionConfig minimumVersion=\"" + minimumVersion + 
				"\",  currentVersion=\"" + currentVersion + 
				"\",  maximumVersion=\"" + maximumVersion + 
				"\",  androidAppUrl=\"" + androidAppUrl +
				"\",  iOSAppUrl=\"" + iOSAppUrl + 
				"\"]";
		}
    }

}
