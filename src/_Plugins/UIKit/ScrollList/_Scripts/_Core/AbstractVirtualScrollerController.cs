using System;
using static BelmeZa.VirtualScrollListEnum;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Abstract controller for scrolllist.
	/// Ex: Grid/ List / Circle etc
	/// </summary>
	public abstract class AbstractVirtualScrollerController : UnityBehaviour, IVirtualScrollerController
	{
		/// <summary>
		/// Tolerance RefreshAnchors uses to decide that the container sits on an edge.
		/// </summary>
		protected const float EPSILON = 0.001f;

		#region Variables

		protected IVirtualScrollListConfig m_Config;
		protected IVirtualScrollListItemContainer m_ItemContainer;
		protected IMouseWheelController m_MouseWheelController;
		protected IClampBehaviour m_ClampingBehaviour;
		protected EScrollDirection m_ScrollDirection;
		protected Vector2 m_ScrollSpeedScaler;
		protected Vector3 m_ScrollToTarget;
		protected IScrollListViewport m_Viewport;

		#endregion Variables

		#region Getter & setter

		/// <summary>
		/// Gets a reference to the anchored area indicated by the last scroll action.
		/// </summary>
		/// <value>The current area of the scroll.</value>
		public VirtualScrollListEnum.EScrollTo CurrentScrollAnchor { get; private set; }

		/// <summary>
		/// Gets true if it's actually scrolling.
		/// </summary>
		/// <value><c>true</c> if is scrolling; otherwise, <c>false</c>.</value>
		public virtual bool IsScrolling
		{
			// The base class always reports false, and subclasses supply the real state.
			get { return false; }
		}

		/// <summary>
		/// See IVirtualScrollerController
		/// </summary>
		/// <value>The speed scaler.</value>
		public virtual Vector2 ScrollSpeedScaler
		{
			get
			{
				return m_ScrollSpeedScaler;
			}
		}

		/// <summary>
		/// Gets the distance from the top side.
		/// </summary>
		public virtual float DistanceFromTop
		{
			get { return m_Viewport.Top - m_ItemContainer.CurrentTop; }
		}

		/// <summary>
		/// Gets the distance from the bottom side.
		/// </summary>
		public virtual float DistanceFromBottom
		{
			get { return m_ItemContainer.CurrentBottom - m_Viewport.Bottom; }
		}

		/// <summary>
		/// Gets the distance from the left side.
		/// </summary>
		public virtual float DistanceFromLeft
		{
			get { return m_ItemContainer.CurrentLeft - m_Viewport.Left; }
		}

		/// <summary>
		/// Gets the distance from the right side.
		/// </summary>
		public virtual float DistanceFromRight
		{
			get { return m_Viewport.Right - m_ItemContainer.CurrentRight; }
		}

		#endregion Getter & setter

		/// <summary>
		/// Initializes the ease behaviour. Set the local scoped variables
		/// </summary>
		/// <param name="aConfig">One shot config file.</param>
		public virtual void Init(IVirtualScrollListConfig aConfig)
		{
			m_Config = aConfig;
			m_Viewport = m_Config.ViewPort<IScrollListViewport>();
			m_ItemContainer = m_Config.ItemContainer<IVirtualScrollListItemContainer>();
			m_ClampingBehaviour = m_Config.GetBehaviour<IClampBehaviour>();
			// The anchor stays Custom until a scroll lands on an edge.
			CurrentScrollAnchor = EScrollTo.Custom;

			m_ItemContainer.BoundChanged += ItemContainerOnBoundChanged;
			m_ItemContainer.PositionChanged += ItemContainerOnPositionChanged;

			// Without mouse wheel use, m_MouseWheelController stays null, which is why OnDestroy
			// checks it.
			if (!m_Config.UseMouseWheel)
				return;

			m_MouseWheelController = m_Config.MouseWheelController<IMouseWheelController>();

			if (m_MouseWheelController.IsNotNull())
				m_MouseWheelController.Scroll += MouseWheelControllerOnScroll;
		}

		//Destroy entities refs
		protected override void OnDestroy()
		{
			//Remove event listeners
			if (m_ItemContainer.IsNotNull())
			{
				m_ItemContainer.BoundChanged -= ItemContainerOnBoundChanged;
				m_ItemContainer.PositionChanged -= ItemContainerOnPositionChanged;
			}

			if (m_MouseWheelController.IsNotNull())
				m_MouseWheelController.Scroll -= MouseWheelControllerOnScroll;
			
			m_Config = null;
			m_Viewport = null;
			m_ItemContainer = null;
			m_ClampingBehaviour = null;
			m_MouseWheelController = null;
			base.OnDestroy();
		}



		#region Public methods

		/// <summary>
		/// Allow you to scroll directly to an epecific target posiition
		/// Using the EScrollTo enum options Top, Bottom, Left, Right.
		/// ScrollTo will position to the Item Container as close as possible to the provided alignement.
		/// ScrollTo coordinates will be clamped to shorten frame scrolling if possible and cannot go outside it's Min/Max positions.
		/// </summary>
		/// <param name="aPosition">The desired alignment</param>
		public virtual void ScrollTo(EScrollTo aPosition)
		{
			// The anchor is set before the move. RefreshAnchors may then replace it with whichever
			// edge the clamped position reaches.
			CurrentScrollAnchor = aPosition;
			// The axis the anchor does not name is set to 0, so Top or Bottom also resets x. An
			// anchor not handled below scrolls to Vector3.zero.
			Vector3 tScrollPosition = Vector3.zero;

			switch (CurrentScrollAnchor)
			{
				case EScrollTo.Top:
					tScrollPosition = new Vector3(0, m_Viewport.Top - m_ItemContainer.MaxTop, 0);
					break;
				case EScrollTo.Bottom:
					tScrollPosition = new Vector3(0, m_Viewport.Bottom + Math.Abs(m_ItemContainer.MaxBottom), 0);
					break;
				case EScrollTo.Left:
					tScrollPosition = new Vector3(m_Viewport.Left - m_ItemContainer.MaxLeft, 0, 0);
					break;
				case EScrollTo.Right:
					tScrollPosition = new Vector3(m_Viewport.Right - m_ItemContainer.MaxRight, 0, 0);
					break;
			}

			ScrollTo_Internal(tScrollPosition);
		}

		/// <summary>
		/// Allow you to scroll to a custom target position
		/// ScrollTo will position to the Item Container as close as possible to the provided position.
		/// ScrollTo coordinates will be clamped to shorten frame scrolling if possible and cannot go outside it's Min/Max positions.
		/// </summary>
		/// <param name="aPosition"></param>
		public virtual void ScrollTo(Vector3 aPosition)
		{
			CurrentScrollAnchor = EScrollTo.Custom;
			ScrollTo_Internal(aPosition);
		}

		#endregion Public methods

		/// <summary>
		/// Scrolls to internal.
		/// </summary>
		/// <param name="aPosition">Position to scroll.</param>
		protected virtual void ScrollTo_Internal(Vector3 aPosition)
		{
			// Every scroll target passes through the clamp behaviour before the container moves.
			m_ItemContainer.TranslateTo(m_ClampingBehaviour.Clamp(aPosition));
			RefreshAnchors();
		}

		/// <summary>
		/// Refreshs the anchors. Use to refresh CurrentScrollAnchors
		/// </summary>
		protected virtual void RefreshAnchors()
		{
			// Later checks override earlier ones, so Left has the highest priority and Top beats
			// Bottom when both match. If no edge is within EPSILON, the anchor keeps its current
			// value.
			if (Math.Abs(DistanceFromBottom) < EPSILON)
				CurrentScrollAnchor = EScrollTo.Bottom;

			if (Math.Abs(DistanceFromRight) < EPSILON)
				CurrentScrollAnchor = EScrollTo.Right;

			if (Math.Abs(DistanceFromTop) < EPSILON)
				CurrentScrollAnchor = EScrollTo.Top;

			if (Math.Abs(DistanceFromLeft) < EPSILON)
				CurrentScrollAnchor = EScrollTo.Left;
		}

        /// <summary>
        /// Update the item container bounds
        /// </summary>
        protected virtual void ItemContainerOnBoundChanged()
        {
			// Re-applying the current position through the clamp pulls the container back into
			// range after its bounds change.
			ScrollTo(m_ItemContainer.LocalPosition);
		}

        /// <summary>
        /// Update UI when the item position has been changed externally
        /// </summary>
        protected abstract void ItemContainerOnPositionChanged();

		/// <summary>
        /// Only called when mouse wheel is enabled
        /// </summary>
        /// <param name="aVector2">The scrolled value</param>
		protected virtual void MouseWheelControllerOnScroll(Vector2 aVector2)
        {
			// The wheel delta is added to the current local position and then clamped. The anchor
			// becomes Custom unless an edge is reached.
			ScrollTo(m_ItemContainer.LocalPosition + (Vector3)aVector2);
		}
    }
}
