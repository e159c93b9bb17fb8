using System.IO;


namespace ObreVik.IO
{
	public static class File
	{
		#region Static Methods
		/// <summary>
		/// Checks if the given file exists.
		/// </summary>
		/// <returns>Returns true if the file exists.</returns>
		/// <param name="aPath">Path.</param>
		public static bool Exists(string aPath)
		{
			return System.IO.File.Exists(aPath);
		}

		/// <summary>
		/// Opens an existing file for reading.
		/// </summary>
		/// <returns>A read-only stream on the file.</returns>
		/// <param name="aPath">Path.</param>
		public static Stream OpenRead(string aPath)
		{
			return System.IO.File.OpenRead(aPath);
		}

		/// <summary>
		/// Creates or overwrites a file.
		/// </summary>
		/// <returns>A read/write stream on the new file.</returns>
		/// <param name="aPath">Path.</param>
		public static Stream Create(string aPath)
		{
			return System.IO.File.Create(aPath);
		}

		/// <summary>
		/// Creates (or overwrites) a file and writes the bytes to it.
		/// </summary>
		/// <param name="aPath">Path.</param>
		/// <param name="aBytes">Content.</param>
		public static void CreateAndWriteAllBytes(string aPath, byte[] aBytes)
		{
			System.IO.File.WriteAllBytes(aPath, aBytes);
		}

		/// <summary>
		/// Copies a file.
		/// </summary>
		/// <param name="aSourcePath">Source path.</param>
		/// <param name="aDestinationPath">Destination path.</param>
		/// <param name="aOverwrite">If set to <c>true</c> an existing destination is overwritten.</param>
		public static void Copy(string aSourcePath, string aDestinationPath, bool aOverwrite)
		{
			System.IO.File.Copy(aSourcePath, aDestinationPath, aOverwrite);
		}

		/// <summary>
		/// Moves a file; an existing destination is replaced.
		/// </summary>
		/// <param name="aSourcePath">Source path.</param>
		/// <param name="aDestinationPath">Destination path.</param>
		public static void Move(string aSourcePath, string aDestinationPath)
		{
			System.IO.File.Move(aSourcePath, aDestinationPath, true);
		}

		/// <summary>
		/// Deletes a file.
		/// </summary>
		/// <param name="aPath">Path.</param>
		public static void Delete(string aPath)
		{
			System.IO.File.Delete(aPath);
		}
		#endregion
	}
}
