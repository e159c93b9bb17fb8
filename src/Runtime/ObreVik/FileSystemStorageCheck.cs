using System.IO;

namespace ObreVik
{
	/// <summary>
	/// Free space of the drive that holds Application.persistentDataPath.
	/// </summary>
	[Implementation]
	public class FileSystemStorageCheck : IStorageCheck
	{
		public long GetFreeSpace()
		{
			string lPath = Path.GetFullPath(UnityEngine.Application.persistentDataPath);
			return new DriveInfo(Path.GetPathRoot(lPath)).AvailableFreeSpace;
		}

		public bool HasFreeSpace(int aRequiredSize)
		{
			return GetFreeSpace() >= aRequiredSize;
		}
	}
}
