using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Moves the item container, within the clamping behaviour, and keeps the scrollbar in step.
	/// </summary>
	public interface IVirtualScrollerController : IVirtualScrollListComponent
	{
		VirtualScrollListEnum.EScrollTo CurrentScrollAnchor { get; }
		bool IsScrolling { get; }
		Vector2 ScrollSpeedScaler { get; }

		void ScrollTo(VirtualScrollListEnum.EScrollTo aPosition);
		void ScrollTo(Vector3 aPosition);
	}
}
