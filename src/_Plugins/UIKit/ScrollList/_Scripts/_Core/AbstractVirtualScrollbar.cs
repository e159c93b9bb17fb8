using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BelmeZa
{
	public abstract class AbstractVirtualScrollbar : UnityBehaviour, IVirtualScrollbar, IBeginDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
	{
		#region Variables

		/// <summary>
		/// Set by SetHandleValue so OnScrollChanged ignores the one callback caused by a
		/// programmatic value change.
		/// </summary>
		protected bool m_BypassNextScroll = false;
		protected IVirtualScrollListConfig m_Config;
		protected IScrollListViewport m_Viewport;
		protected IVirtualScrollListItemContainer m_ItemContainer;
		protected IScrollBehaviour m_ScrollBehaviour;

		protected float m_ContentSize;

		protected Scrollbar m_ScrollBar;
		protected RectTransform m_ScrollBarTransform;
		private bool m_Enabled = false;

		#endregion

		#region Getters and Setters
		/// <summary>
		/// Height of the scrollbar.
		/// </summary>
		/// <value>The height.</value>
		protected virtual float Height
		{
			get { return m_ScrollBarTransform.rect.height; }
		}

		/// <summary>
		/// Width of the scrollbar.
		/// </summary>
		/// <value>The width.</value>
		protected virtual float Width
		{
			get { return m_ScrollBarTransform.rect.width; }
		}

		public virtual void OnBeginDrag(PointerEventData aEventData)
		{
			// Container movement is halted so it does not compete with the user driving the
			// scrollbar.
			IsScrolling = true;
			if (m_ItemContainer != null)
				m_ItemContainer.StopMoving();
		}

		public virtual void OnEndDrag(PointerEventData aEventData)
		{
			IsScrolling = false;
		}

		public virtual void OnPointerDown(PointerEventData aEventData)
		{
			IsScrolling = true;
			if (m_ItemContainer != null)
				m_ItemContainer.StopMoving();
		}

		public virtual void OnPointerUp(PointerEventData aEventData)
		{
			IsScrolling = false;
		}

		/// <summary>
		/// Is set to true when scrolling from user handler. Set to false, when user stop
		/// </summary>
		public virtual bool IsScrolling { get; private set; }

		/// <summary>
		/// Enables or disables the scrollbar.
		/// </summary>
		/// <value><c>true</c> if enabled.</value>
		public bool Enabled
		{
			get { return m_Enabled; }
			set
			{
				m_Enabled = value;
				// This needs m_ScrollBar, so it is only valid after Init.
				m_ScrollBar.enabled = value;
			}
		}

		#endregion
		/// <summary>
		/// Initializes the behaviour.
		/// </summary>
		/// <param name="aConfig">Info.</param>
		public virtual void Init(IVirtualScrollListConfig aConfig)
		{
			m_Config = aConfig;
			// Needs a Scrollbar on the same GameObject. The listener added here is removed in
			// OnDestroy.
			m_ScrollBar = GetComponent<Scrollbar>();
			m_ScrollBar.onValueChanged.AddListener(OnScrollChanged);
			m_ScrollBarTransform = m_ScrollBar.transform as RectTransform; // Cache RectTransform
			m_Viewport = m_Config.ViewPort<IScrollListViewport>();
			m_ItemContainer = m_Config.ItemContainer<IVirtualScrollListItemContainer>();
			m_ScrollBehaviour = m_Config.GetBehaviour<IScrollBehaviour>();
			// Visibility and handle size are refreshed once here whatever the AutoHide and
			// AutoScale flags say. Later, SetContentSize refreshes them only when its flag is set.
			Enabled = true;

			UpdateVisibility();
			UpdateHandleSize();
		}

		protected override void OnDestroy()
		{
			if (m_ScrollBar)
			{
				m_ScrollBar.onValueChanged.RemoveListener(OnScrollChanged);
			}
			m_ScrollBar = null;
			m_Config = null;
			m_Viewport = null;
			m_ItemContainer = null;
			m_ScrollBehaviour = null;
			m_ScrollBarTransform = null;
			base.OnDestroy();
		}

		#region Update State

		/// <summary>
		/// Updates the scrollbar value. This update is bypassed so that a change here does not trigger a scroll.
		/// </summary>
		/// <param name="aValue">Current scroll normalized position</param>
		public virtual void SetHandleValue(float aValue)
		{
			// The flag is set before the assignment because onValueChanged can fire during it.
			m_BypassNextScroll = true;
			m_ScrollBar.value = aValue;
		}

		/// <summary>
		/// Set the size of the scroll container root. (Called when the item container bound changeas)
		/// </summary>
		/// <param name="aSize">new content size</param>
		public virtual void SetContentSize(float aSize)
		{
			m_ContentSize = aSize;
			if (m_Config.AutoHideScrollbar)
				UpdateVisibility();

			if (m_Config.AutoScaleHandle)
				UpdateHandleSize();
		}

		#endregion

		#region Internal methods

		protected abstract void UpdateHandleSize();
		protected abstract void UpdateVisibility();

		protected virtual void OnScrollChanged(float aValue)
		{
			// Exactly one callback is swallowed, and the flag is reset here.
			if (m_BypassNextScroll)
			{
				m_BypassNextScroll = false;
				return;
			}

			ApplyScroll(aValue);
		}

		protected abstract void ApplyScroll(float aValue);

		#endregion
	}
}
