using System;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// The visible area of the list, in the local space of the mask.
	/// </summary>
	public interface IScrollListViewport : IVirtualScrollListComponent
	{
		event Action Ready;

		bool IsReady { get; }
		float Top { get; }
		float Bottom { get; }
		float Left { get; }
		float Right { get; }
		float Height { get; }
		float Width { get; }
		Vector2 Center { get; }
	}
}
