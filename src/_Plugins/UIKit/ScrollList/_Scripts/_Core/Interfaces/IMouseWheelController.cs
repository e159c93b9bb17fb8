using System;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Turns the mouse wheel into scroll events.
	/// </summary>
	public interface IMouseWheelController : IVirtualScrollListComponent
	{
		event Action<Vector2> Scroll;
		event Action PostScroll;

		bool IsScrolling { get; }
		bool Enabled { get; set; }
	}
}
