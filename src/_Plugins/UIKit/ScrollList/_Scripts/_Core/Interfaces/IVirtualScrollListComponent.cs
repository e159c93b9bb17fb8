namespace BelmeZa
{
	/// <summary>
	/// A part of the virtual scroll list, initialized with the list configuration.
	/// </summary>
	public interface IVirtualScrollListComponent
	{
		void Init(IVirtualScrollListConfig aConfig);
	}
}
