/*
 * IAssetBundleWriter whose write, move and delete all do nothing, so no bundle file is written,
 * moved or removed.
 */
namespace BelmeZa
{
	public class AssetBundleWebWriter : IAssetBundleWriter
	{
		#region IAssetBundleWriter implementation

		public void WriteOnDisk(string filePath, byte[] bytes)
		{
		}

		public void Move(string aFilePath, string aDestinationPath)
		{
		}

		public void Delete(string aFilePath)
		{
		}

		#endregion
	}
}
