/*
 * This horizontal scrollbar adapter sizes the Unity scrollbar handle from the ratio of Width to
 * the content size. When auto-hide is on, it hides itself unless the content is at least Width
 * wide. It also maps a handle value in 0..1 to a container x position and hands that to the scroll
 * behaviour.
 */
using UnityEngine;

namespace BelmeZa
{
    public class VirtualScrollbarHorizontal : AbstractVirtualScrollbar
    {
        #region implemented abstract members of AbstractVirtualScrollbar

        protected override void UpdateHandleSize()
        {
            if (m_Config.AutoScaleHandle == true && m_ContentSize > 0)
            {
                // Example: Width 300, content 1200 and a minimum of 0.1 give a size of 0.25;
                // content narrower than Width is capped at 1.
                m_ScrollBar.size = Mathf.Max(m_Config.MinHandleSize, Mathf.Min(1, Width / m_ContentSize));
            }
        }

        protected override void UpdateVisibility()
        {
            if (m_Config.AutoHideScrollbar)
            {
                // The scrollbar stays active only when content exists and is at least as wide as
                // Width.
                gameObject.SetActive(m_ContentSize > 0 && Width <= m_ContentSize);
            }
        }

        protected override void ApplyScroll(float aValue)
        {
            // A value of 0 aligns MaxLeft with the viewport's Left; a value of 1 shifts the
            // container left by the overflow, MaxWidth minus the viewport Width.
            Vector2 aLocalPosition = new Vector2(m_Viewport.Left - m_ItemContainer.MaxLeft - (m_ItemContainer.MaxWidth - m_Viewport.Width) * aValue, 0);
            m_ScrollBehaviour.ScrollTo((Vector3)aLocalPosition);
        }
        #endregion

    }
}
