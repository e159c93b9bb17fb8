/*
 * Mouse-wheel input becomes vertical scroll events. The wheel's vertical delta is inverted and
 * then scaled by the configured sensitivity.
 */
using UnityEngine.EventSystems;

namespace BelmeZa
{
    public class MouseWheelControllerVertical : AbstractMouseWheelController
    {
        public override void OnScroll(PointerEventData aEventData)
        {
            if (Enabled == false)
                return;
            float aValue = aEventData.scrollDelta.y * -1;
            //scrolling direction is -1 for (vertical) scroll list
            aValue *= m_Config.MouseWheelSensitivity;
            // Example: a wheel delta y of 1 with sensitivity 10 dispatches (0, -10).
            DispatchScrollEvent(new UnityEngine.Vector2(0, aValue));
        }
    }
}
