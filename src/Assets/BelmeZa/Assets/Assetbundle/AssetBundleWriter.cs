/*
 * Writes, moves and deletes bundle files through the ObreVik.IO file wrappers, creating a missing
 * parent directory before a write or a move.
 */
using System.IO;
using ObreVik;
using Directory = ObreVik.IO.Directory;
using File = ObreVik.IO.File;

namespace BelmeZa
{
	public class AssetBundleWriter : IAssetBundleWriter
	{
		#region IAssetBundleWriter implementation

		public void WriteOnDisk(string filePath, byte[] bytes)
		{
			if(!Directory.Exists(Path.GetDirectoryName(filePath)))
			{
				Directory.CreateDirectory(Path.GetDirectoryName(filePath));
			}

			File.CreateAndWriteAllBytes(filePath, bytes);
			// Only newly written files on iOS get the no-cloud-backup flag here; Move sets the
			// flag on every platform.
			if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
			{
				CurrentDevice.SetNoCloudBackupFlag(filePath);
			}

		}

		public void Move(string aFilePath, string aDestinationPath)
		{
			if(!Directory.Exists(Path.GetDirectoryName(aDestinationPath)))
			{
				Directory.CreateDirectory(Path.GetDirectoryName(aDestinationPath));
			}
			File.Move(aFilePath, aDestinationPath);
			CurrentDevice.SetNoCloudBackupFlag(aDestinationPath);
		}

		public void Delete(string aFilePath)
		{
			// Deleting a missing file does nothing.
			if(File.Exists(aFilePath))
			{
				File.Delete(aFilePath);
			}
		}

		#endregion
	}
}
