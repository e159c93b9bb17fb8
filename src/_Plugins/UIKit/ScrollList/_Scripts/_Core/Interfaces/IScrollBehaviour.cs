using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// How the list scrolls to a position, an anchor or an entry.
	/// </summary>
	public interface IScrollBehaviour : IVirtualScrollListComponent
	{
		void ScrollTo(Vector3 aValue);
		void ScrollTo(bool aImmediate, Vector3 aValue);
		void ScrollTo(VirtualScrollListEnum.EScrollTo aValue);
		void ScrollTo(bool aImmediate, VirtualScrollListEnum.EScrollTo aValue);
		void ScrollTo(int aIndex);
		void ScrollTo(float aPosition);
		void ScrollTo(IVirtualScrollEntry aModel);
		void ScrollToObject(object aObject);
		void ScrollToPercent(float aPercent);
	}
}
