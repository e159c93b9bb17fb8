/*
 * Gives the app's root folder as Unity's persistent data path.
 */
using UnityEngine;

namespace ObreVik
{

	public class FilesUtils
	{
		public FilesUtils()
		{
		}

        public static string GetRootFolder()
        {
            string root = Application.persistentDataPath;
            return root;
        }

	}
}
