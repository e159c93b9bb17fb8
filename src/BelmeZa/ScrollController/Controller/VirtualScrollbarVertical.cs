/*
 * This vertical scrollbar adapter sizes the Unity scrollbar handle from the ratio of Height to the
 * content size. When auto-hide is on, it hides itself unless the content is at least Height tall.
 * It also maps a handle value in 0..1 to a container y position and hands that to the scroll
 * behaviour.
 */
using UnityEngine;

namespace BelmeZa
{
    public class VirtualScrollbarVertical : AbstractVirtualScrollbar
    {
        #region implemented abstract members of AbstractVirtualScrollbar

        protected override void UpdateHandleSize()
        {
            if (m_Config.AutoScaleHandle == true && m_ContentSize > 0)
            {
                // Example: Height 400, content 1600 and a minimum of 0.1 give a size of 0.25;
                // content shorter than Height is capped at 1.
                m_ScrollBar.size = Mathf.Max(m_Config.MinHandleSize, Mathf.Min(1, Height / m_ContentSize));
            }
        }

        protected override void UpdateVisibility()
        {
            if (m_Config.AutoHideScrollbar)
            {
                // The scrollbar stays active only when content exists and is at least as tall as
                // Height.
                gameObject.SetActive(m_ContentSize > 0 && Height <= m_ContentSize);
            }
        }

        protected override void ApplyScroll(float aValue)
        {
            // A value of 0 places y at viewport Top minus MaxTop, aligning the tops; a value of 1
            // adds the full overflow, MaxHeight minus the viewport Height, moving the container
            // up.
            Vector2 aLocalPosition = new Vector2(0, (m_ItemContainer.MaxHeight - m_Viewport.Height) * aValue + (m_Viewport.Top - m_ItemContainer.MaxTop));
            m_ScrollBehaviour.ScrollTo((Vector3)aLocalPosition);
        }
        #endregion

    }
}
