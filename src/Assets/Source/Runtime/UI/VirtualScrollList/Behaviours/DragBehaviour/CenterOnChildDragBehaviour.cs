/*
 * Extends the momentum drag so the glide ends with an item aligned to the list position.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace BelmeZa
{
    /// <summary>Same than momentum drag behaviour but it will always center on the closest item</summary>
    public class CenterOnChildDragBehaviour : MomentumDragBehaviour
    {
        protected override void OnEndDrag(PointerEventData aEventData)
        {
            base.OnEndDrag(aEventData);

            Vector2 deceleration = new Vector2(m_Deceleration, m_Deceleration);
            // Replaces the damper the base class just started, so that ClampOnChild now decides
            // where the glide ends.
            m_PositionDamping = DampVector2.Start(m_Momentum, deceleration, Time.time, m_ItemContainer.LocalPosition, ClampOnChild);

            IsDragging = false;
        }

        private Vector2 ClampOnChild(Vector2 aCurrentTarget)
        {
            var targetPosition = m_PositioningBehaviour.ItemPositionCloserTo(aCurrentTarget);
            // The container offset is the negative of the item position, so the item's coordinates
            // are negated before clamping.
            aCurrentTarget.x = -targetPosition.x;
            aCurrentTarget.y = -targetPosition.y;

            return m_ClampBehaviour.Clamp(aCurrentTarget);
        }
    }
}
