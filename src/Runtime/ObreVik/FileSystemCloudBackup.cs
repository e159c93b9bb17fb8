using System.IO;

namespace ObreVik
{
	/// <summary>
	/// No-backup flag of a file system without cloud backup: the flag is the file's "not content indexed"
	/// attribute, the one attribute of this machine's files that marks them as left out of backup and search.
	/// </summary>
	[Implementation]
	public class FileSystemCloudBackup : ICloudBackup
	{
		public void SetNoBackupFlag(string aPath)
		{
			System.IO.File.SetAttributes(aPath, System.IO.File.GetAttributes(aPath) | FileAttributes.NotContentIndexed);
		}

		public void ResetNoBackupFlag(string aPath)
		{
			System.IO.File.SetAttributes(aPath, System.IO.File.GetAttributes(aPath) & ~FileAttributes.NotContentIndexed);
		}
	}
}
