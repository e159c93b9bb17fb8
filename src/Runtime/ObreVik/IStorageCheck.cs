namespace ObreVik
{
	/// <summary>
	/// Device storage free space check (see <see cref="CurrentDevice"/>).
	/// </summary>
	public interface IStorageCheck
	{
		/// <summary>Free space of the storage that holds the application's data, in bytes.</summary>
		long GetFreeSpace();

		/// <summary>True if at least aRequiredSize bytes are free.</summary>
		bool HasFreeSpace(int aRequiredSize);
	}
}
