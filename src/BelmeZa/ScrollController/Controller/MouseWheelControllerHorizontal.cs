/*
 * Mouse-wheel input becomes horizontal scroll events. The wheel's vertical delta, scaled by the
 * configured sensitivity, becomes the x component sent to DispatchScrollEvent.
 */
using UnityEngine.EventSystems;

namespace BelmeZa
{
    public class MouseWheelControllerHorizontal : AbstractMouseWheelController
    {
        public override void OnScroll(PointerEventData aEventData)
        {
            // A disabled controller drops wheel events entirely.
            if (Enabled == false)
                return;
            float aValue = aEventData.scrollDelta.y * m_Config.MouseWheelSensitivity;
            DispatchScrollEvent(new UnityEngine.Vector2(aValue, 0));
        }
    }
}
