/*
 * Vertical scrolling turns an item index, a pixel offset or a fraction into a container y position
 * and passes it to the base ScrollTo(bool, Vector3). Offsets are measured down from the
 * container's MaxTop edge, so a larger offset moves the container up.
 */
using UnityEngine;

namespace BelmeZa
{
    public class VerticalScrollBehaviour : AbstractScrollBehaviour
    {
        #region implemented abstract members of AbstractScrollBehaviour

        public override void ScrollTo(int aIndex)
        {
            if (aIndex < 0 || aIndex >= m_ItemList.Count)
                return;
            // Because y grows upward, MaxTop minus the item's y is the item's distance below the
            // container's top edge.
            ScrollTo(-m_ItemList[aIndex].Position.y + m_ItemContainer.MaxTop);
        }

        public override void ScrollTo(float aPosition)
        {
            UnityEngine.Vector3 aLocalPosition = m_ItemContainer.LocalPosition;
            // Example: MaxTop 300 and aPosition 100 give y = -300 + 100 = -200.
            aLocalPosition.y = -m_ItemContainer.MaxTop + aPosition;
            ScrollTo(false, aLocalPosition);
        }

        public override void ScrollToPercent(float aPercent)
        {
            aPercent = Mathf.Clamp01(aPercent);
            // Example: MaxHeight 600 at 0.5 scrolls to offset 300.
            ScrollTo(m_ItemContainer.MaxHeight * aPercent);
        }

        #endregion
    }
}
