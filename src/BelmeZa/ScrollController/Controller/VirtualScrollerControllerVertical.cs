/*
 * This controller drives vertical scrolling. Init fixes the direction to vertical, applies scroll
 * speed on y only and fetches the scrollbar. Each container bound change sends MaxHeight to the
 * scrollbar as the content size, and each container move turns the container's y offset into a
 * 0..1 handle value. While the scrollbar reports IsScrolling, handle updates are held back so they
 * do not overwrite the user's drag.
 */
using UnityEngine;

namespace BelmeZa
{
    public class VirtualScrollerControllerVertical : AbstractVirtualScrollerController
    {
        protected IVirtualScrollbar m_Scrollbar;
        #region implemented abstract members of AbstractVirtualScrollerController

        public override bool IsScrolling
        {
            get
            {
                return m_Scrollbar != null && m_Scrollbar.IsScrolling;
            }
        }

        public override void Init(IVirtualScrollListConfig aConfig)
        {
            base.Init(aConfig);
            m_ScrollDirection = VirtualScrollListEnum.EScrollDirection.Vertical;
            m_ScrollSpeedScaler = new Vector2(0, m_Config.ScrollSpeed);
            // Unlike the horizontal controller, this one fetches the scrollbar without checking
            // UseScrollbar.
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
            m_Scrollbar.SetContentSize(m_ItemContainer.MaxHeight);
            base.ItemContainerOnBoundChanged();
        }
        protected override void ItemContainerOnPositionChanged()
        {
            UpdateScrollbarHandle();
        }

        protected virtual void UpdateScrollbarHandle()
        {
            if (m_Scrollbar.IsNull() || IsScrolling)
                return;
            // This is how far the container has moved up from the aligned start, where MaxTop sits
            // on the viewport's Top; it is the inverse of the vertical scrollbar's ApplyScroll
            // mapping.
            float aHandleValue = m_ItemContainer.LocalPosition.y - (m_Viewport.Top - m_ItemContainer.MaxTop);
            float aMaxScroll = m_ItemContainer.MaxHeight - m_Viewport.Height;
            // Example: an offset of 100 with an overflow of 400 (MaxHeight 800, viewport 400)
            // gives 0.25; results past either end clamp to 0 or 1.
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
