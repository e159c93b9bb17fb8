/*
 * Holds one list entry's index, entry, data and state, plus its rectangle in the content as a
 * position, a size and the edges derived from them. A displayed item is attached through
 * SetTarget. SizeChanged, StateChanged and OnTargetSet report changes to the size, the state and
 * the attached item.
 */
using System;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Place, size and state of one entry of the list, and the item showing it when displayed.
	/// </summary>
	public interface IVirtualScrollItemMetaData
	{
		event Action<int> SizeChanged;
		event Action<IVirtualScrollItemMetaData> StateChanged;
		event Action<IVirtualScrollItemMetaData> OnTargetSet;

		IVirtualScrollItem Target { get; }
		IVirtualScrollEntry Entry { get; }
		int Index { get; set; }
		VirtualScrollListEnum.EScrollItemInfoState State { get; }
		object Data { get; }

		Rect Bounds { get; }
		Vector2 Size { get; }
		Vector2 Position { get; }
		float Width { get; }
		float HalfWidth { get; }
		float Height { get; }
		float HalfHeight { get; }
		float Left { get; }
		float Right { get; }
		float Top { get; }
		float Bottom { get; }

		void Init(Vector2 aSize, IVirtualScrollEntry aEntry, int aIndex);
		void Init(IVirtualScrollEntry aEntry, int aIndex);
		void ChangeState(VirtualScrollListEnum.EScrollItemInfoState aState);
		void SetTarget(IVirtualScrollItem aTarget);
		void SetX(float aX);
		void SetY(float aY);
		void SetPosition(float aX, float aY);
		void UpdateSize(Vector2 aSize);
	}
}
