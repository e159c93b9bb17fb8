/*
 * Horizontal scrolling turns an item index, a pixel offset or a fraction into a container x
 * position and passes it to the base ScrollTo(bool, Vector3). Offsets are measured from the
 * container's MaxLeft edge, so a larger offset shifts the container further left.
 */
using UnityEngine;

namespace BelmeZa
{
    public class HorizontalScrollBehaviour : AbstractScrollBehaviour
    {
        #region implemented abstract members of AbstractScrollBehaviour

        public override void ScrollTo(int aIndex)
        {
            // Out-of-range indices do nothing, which includes every index when the list is empty.
            if (aIndex < 0 || aIndex >= m_ItemList.Count)
                return;
            // Subtracting MaxLeft turns the item's x into its distance from the container's left
            // edge.
            ScrollTo(m_ItemList[aIndex].Position.x - m_ItemContainer.MaxLeft);
        }

        public override void ScrollTo(float aPosition)
        {
            Vector3 aLocalPosition = m_ItemContainer.LocalPosition;
            // Example: MaxLeft -200 and aPosition 50 give x = 200 - 50 = 150.
            aLocalPosition.x = -m_ItemContainer.MaxLeft - aPosition;
            ScrollTo(true, aLocalPosition);
        }

        public override void ScrollToPercent(float aPercent)
        {
            aPercent = Mathf.Clamp01(aPercent);
            // Example: MaxWidth 800 at 0.25 scrolls to offset 200.
            ScrollTo(m_ItemContainer.MaxWidth * aPercent);
        }

        #endregion
    }
}
