using System.IO;


namespace ObreVik.IO
{
	public static class Directory
	{
		#region Static Methods
		/// <summary>
		/// Returns the names of files (including their paths) in the specified directory.
		/// </summary>
		/// <returns>The files.</returns>
		/// <param name="aPath">Path.</param>
		public static string[] GetFiles(string aPath)
		{
			// The order of the returned names is not guaranteed.
			return System.IO.Directory.GetFiles(aPath);
		}

		/// <summary>
		/// Returns the names of subdirectories (including their paths) in the specified directory.
		/// </summary>
		/// <returns>The subdirectories.</returns>
		/// <param name="aPath">Path.</param>
		public static string[] GetDirectories(string aPath)
		{
			return System.IO.Directory.GetDirectories(aPath);
		}	

		/// <summary>
		/// Checks if the given path exists.
		/// </summary>
		/// <returns>Returns true if the given path exists.</returns>
		/// <param name="aPath">Path.</param>
		public static bool Exists(string aPath)
		{
			return System.IO.Directory.Exists(aPath);
		}

		/// <summary>
		/// Creates a directory.
		/// </summary>
		/// <returns>Returns true if the directory exists after the call.</returns>
		/// <param name="aPath">Path.</param>
		public static bool CreateDirectory(string aPath)
		{
			// Missing parent directories are created too. An already existing directory is not an
			// error.
			System.IO.DirectoryInfo lInfo = System.IO.Directory.CreateDirectory(aPath);

			return lInfo != null && lInfo.Exists;
		}

		/// <summary>
		/// Deletes a directory.
		/// </summary>
		/// <param name="aPath">Path.</param>
		/// <param name="aRecursive">If set to <c>true</c> recursive.</param>
		public static void Delete(string aPath, bool aRecursive = true)
		{
			// By default all contents are removed. With aRecursive false, a non-empty directory
			// throws IOException.
			System.IO.Directory.Delete(aPath, aRecursive);
		}

		/// <summary>
		/// The cross platform substatute for  <see cref="System.IO.Directory.GetCurrentDirectory()"/> .
		/// </summary>
		/// <returns>The current directory.</returns>
		public static string  GetCurrentDirectory(){
			// Returns Unity's data folder, not the process working directory.
			return UnityEngine.Application.dataPath;
		}
		#endregion
	}
}
