namespace BelmeZa
{
	/// <summary>
	/// When a snapshot is taken: at once (Eager) or on first use (Lazy).
	/// </summary>
	public enum InitType
	{
		Eager,
		Lazy,
	}
}
