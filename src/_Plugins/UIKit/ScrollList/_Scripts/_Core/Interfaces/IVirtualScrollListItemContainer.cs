using System;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// The moving content of the list: parent of the displayed items, bounded by all the entries.
	/// </summary>
	public interface IVirtualScrollListItemContainer : IVirtualScrollListComponent
	{
		event Action BoundChanged;
		event Action PositionChanged;
		event Action StopMovingRequested;

		Vector3 LocalPosition { get; }

		float MaxTop { get; }
		float MaxBottom { get; }
		float MaxLeft { get; }
		float MaxRight { get; }
		float MaxHeight { get; }
		float MaxWidth { get; }

		float CurrentTop { get; }
		float CurrentBottom { get; }
		float CurrentLeft { get; }
		float CurrentRight { get; }

		void AddChild(IVirtualScrollItemMetaData aMetaData);
		void RemoveChild(IVirtualScrollItemMetaData aMetaData);
		void TranslateTo(Vector3 aPosition);
		void StopMoving();
	}
}
