namespace BelmeZa
{
	/// <summary>
	/// What happened to an entry of the RData registry or cache.
	/// </summary>
	public enum RDataAddResult
	{
		None,
		Added,
		Modified,
		UnknownError
	}
}
