namespace ObreVik
{
	/// <summary>
	/// Flags files to be excluded from cloud backups (see <see cref="CurrentDevice"/>).
	/// </summary>
	public interface ICloudBackup
	{
		void SetNoBackupFlag(string aPath);

		void ResetNoBackupFlag(string aPath);
	}
}
