using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// The component at the root of an item prefab, shown for one entry at a time.
	/// </summary>
	public interface IVirtualScrollItem
	{
		Vector2 Size { get; }
		bool IsDraggable { get; }

		void UpdatePosition(Vector2 aPosition);
		void Pool();
		void UnPool(IVirtualScrollItemMetaData aMetaData);
		void SetParent(Transform aParent);
		void Destroy();
	}
}
