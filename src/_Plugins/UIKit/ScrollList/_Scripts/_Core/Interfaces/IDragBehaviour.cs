using System;
using UnityEngine.EventSystems;

namespace BelmeZa
{
	/// <summary>
	/// Scrolls the list from the drag inputs.
	/// </summary>
	public interface IDragBehaviour : IVirtualScrollListComponent
	{
		event Action<PointerEventData> DragEnd;
		event Action<bool> IsMovingChanged;

		bool IsMoving { get; }
		bool Enabled { get; set; }
	}
}
