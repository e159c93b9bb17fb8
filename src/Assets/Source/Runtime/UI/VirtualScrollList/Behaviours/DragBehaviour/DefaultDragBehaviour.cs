/*
 * Moves the content directly with each drag delta and stops when the drag ends, with no momentum.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace BelmeZa
{
    /// <summary>Handles drag behaviour responding to Drag inputs</summary>
    public class DefaultDragBehaviour : AbstractDragBehaviour
    {
        protected override void OnDrag(PointerEventData aEventData)
        {
            if (!Enabled)
                return;
            
            // The first drag frame stops any movement still running from before.
            if (!IsDragging)
                m_ItemContainer.StopMoving();
            
            IsDragging = true;
            SetIsMoving_Internal(true);
            // Example: delta (0, 10), ScrollMultiplier (1, 2) and ScrollSpeedScaler (1, 1.5) give
            // a step of (0, 30).
            Vector2 scaledDelta = Vector2.Scale(aEventData.delta, m_Config.ScrollMultiplier);
            scaledDelta = Vector2.Scale(scaledDelta, m_Scroller.ScrollSpeedScaler);
            m_ScrollBehaviour.ScrollTo(true, m_ItemContainer.LocalPosition + (Vector3) scaledDelta);
            
            base.OnDrag(aEventData);
        }

        protected override void OnEndDrag(PointerEventData aEventData)
        {
            IsDragging = false;
            SetIsMoving_Internal(false);
            base.OnEndDrag(aEventData);
        }
    }
}
