using System;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Lays the entries out and decides which of them are displayed.
	/// </summary>
	public interface IPositioningBehaviour : IVirtualScrollListComponent
	{
		event Action PositioningChanged;
		event Action<int, int> OnCenterIndexChanged;

		int BeginIndex { get; }
		int MidIndex { get; }
		int EndIndex { get; }

		IVirtualScrollItemMetaData ItemCloserToPosition(Vector2 aPosition);
		Vector2 ItemPositionCloserTo(Vector2 aPosition);
	}
}
