namespace BelmeZa
{
	/// <summary>
	/// Scrollbar of the list.
	/// </summary>
	public interface IVirtualScrollbar : IVirtualScrollListComponent
	{
		bool IsScrolling { get; }

		void SetHandleValue(float aValue);
		void SetContentSize(float aSize);
	}
}
