namespace BelmeZa
{
	/// <summary>
	/// An entry of the list: the item prefab to show it with and its data.
	/// </summary>
	public interface IVirtualScrollEntry
	{
		RData RData { get; }
		object Data { get; }
	}
}
