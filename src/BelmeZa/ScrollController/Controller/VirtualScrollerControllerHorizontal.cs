/*
 * This controller drives horizontal scrolling. Init fixes the direction to horizontal, applies
 * scroll speed on x only and, when the config enables it, fetches the scrollbar. Each container
 * bound change sends MaxWidth to the scrollbar as the content size, and each container move turns
 * the container's x offset into a 0..1 handle value. While the scrollbar reports IsScrolling,
 * handle updates are held back so they do not overwrite the user's drag.
 */
using UnityEngine;

namespace BelmeZa
{
    public class VirtualScrollerControllerHorizontal : AbstractVirtualScrollerController
    {
        protected IVirtualScrollbar m_Scrollbar;
        #region implemented abstract members of AbstractVirtualScrollerController

        public override bool IsScrolling
        {
            get
            {
                return m_Scrollbar.IsNotNull() && m_Scrollbar.IsScrolling;
            }
        }

        public override void Init(IVirtualScrollListConfig aConfig)
        {
            base.Init(aConfig);
            m_ScrollDirection = VirtualScrollListEnum.EScrollDirection.Horizontal;
            m_ScrollSpeedScaler = new Vector2(m_Config.ScrollSpeed, 0);
            if (m_Config.UseScrollbar == false)
                return;
            // With UseScrollbar off, m_Scrollbar stays null, and the bound-change and handle
            // handlers skip their scrollbar work.
            m_Scrollbar = m_Config.Scrollbar<IVirtualScrollbar>();
        }
        protected override void OnDestroy()
        {
            m_Scrollbar = null;
            base.OnDestroy();
        }
        protected override void ItemContainerOnBoundChanged()
        {
            if (m_Scrollbar.IsNull())
                return;
            m_Scrollbar.SetContentSize(m_ItemContainer.MaxWidth);
            base.ItemContainerOnBoundChanged();
        }
        protected override void ItemContainerOnPositionChanged()
        {
            UpdateScrollbarHandle();
        }

        protected virtual void UpdateScrollbarHandle()
        {
            if (m_Scrollbar.IsNull() && IsScrolling)
                return;
            // This is how far the container has moved left from the aligned start, where MaxLeft
            // sits on the viewport's Left; it is the inverse of the horizontal scrollbar's
            // ApplyScroll mapping.
            float aHandleValue = m_Viewport.Left - m_ItemContainer.MaxLeft - m_ItemContainer.LocalPosition.x;
            float aMaxScroll = m_ItemContainer.MaxWidth - m_Viewport.Width;
            // Example: scrolling 150 with an overflow of 600 (MaxWidth 900, viewport 300) gives
            // 0.25; results past either end clamp to 0 or 1.
            float aValue = Mathf.Clamp01(aHandleValue / aMaxScroll);
            UpdateScrollbarHandle(aValue);
        }

        protected virtual void UpdateScrollbarHandle(float aValue)
        {
            // Skipping while the scrollbar is being dragged keeps this update from moving the
            // handle under the user's pointer.
            if (m_Scrollbar.IsNotNull() && !IsScrolling)
            {
                m_Scrollbar.SetHandleValue(aValue);
            }
        }

        #endregion
    }
}
