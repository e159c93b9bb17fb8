using System.IO;
using UnityEngine;

namespace Thanos.Core
{
	public class ProjectEnvironment {
		public static string RootPath {
			get {
				// Check if we've cached this
				if (!string.IsNullOrEmpty(cachedRootPath)) {
					return cachedRootPath;
				}

				// Try at the expected location first.
				string expectedPath = PathUtils.CombinePath(Application.dataPath, "Thanos", "Thanos.Core.meta");
				if (File.Exists(expectedPath)) {
					cachedRootPath = PathUtils.CombinePath(Application.dataPath, "Thanos");
					return cachedRootPath;
				} else {
					// If the file is not in the expected place, the whole data folder is searched.
					// The first match wins when there are several.
					string[] results = Directory.GetFiles(PathUtils.CombinePath(Application.dataPath), "Thanos.Core.meta", SearchOption.AllDirectories);
					if (results.Length > 0) {
						// found a top level Thanos.Core.meta file
						cachedRootPath = Path.GetDirectoryName(results[0]);
						return cachedRootPath;
					} else {
						// Couldn't find the root path.
						return null;
					}
				}
			}
		}

		static string cachedRootPath = null;
	}
}
