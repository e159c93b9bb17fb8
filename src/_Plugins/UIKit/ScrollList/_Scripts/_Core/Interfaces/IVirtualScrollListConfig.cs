/*
 * Gathers the list's settings: scroll and wheel speeds, padding, fill direction, scrollbar
 * handling, the display cap and the mask. It also gives typed lookups for the list's core parts.
 * Each lookup is generic over a class bound to that part's interface, so the caller names the
 * implementation it expects to get back.
 */
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Configuration of the virtual scroll list: its settings and the access to its core components.
	/// </summary>
	public interface IVirtualScrollListConfig
	{
		Vector2 ScrollMultiplier { get; }
		bool AutoHideScrollbar { get; }
		bool AutoScaleHandle { get; }
		float MinHandleSize { get; }
		int MaxDisplayCount { get; }
		VirtualScrollListEnum.EFillDirection FillDirection { get; }
		float PaddingTop { get; }
		float PaddingBottom { get; }
		float PaddingLeft { get; }
		float PaddingRight { get; }
		float PaddingBetweenItems { get; }
		float ScrollSpeed { get; }
		float MouseWheelSensitivity { get; }
		Transform MaskTransform { get; }
		GameObject Mask { get; }
		bool UseScrollbar { get; }
		bool UseMouseWheel { get; }

		IVirtualScrollListComponent[] GetAllScrollListComponents();
		/// <summary>
		/// AddBehaviour accepts any MonoBehaviour, but GetBehaviour only returns types that also
		/// implement IVirtualScrollListComponent.
		/// </summary>
		void AddBehaviour<T>() where T : MonoBehaviour;

		T ScrollList<T>() where T : class, IVirtualScrollListController;
		T ViewPort<T>() where T : class, IScrollListViewport;
		T ItemContainer<T>() where T : class, IVirtualScrollListItemContainer;
		T Scroller<T>() where T : class, IVirtualScrollerController;
		T GetBehaviour<T>() where T : class, IVirtualScrollListComponent;
		T MouseWheelController<T>() where T : class, IMouseWheelController;
		T Scrollbar<T>() where T : class, IVirtualScrollbar;
	}
}
