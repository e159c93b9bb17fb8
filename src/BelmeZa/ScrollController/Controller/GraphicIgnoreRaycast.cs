using UnityEngine;
using UnityEngine.UI;

namespace BelmeZa
{
    /// <summary>
    /// Utility class (usually add to TransparentMask) to tell parent scrollview,
    /// UGUI should ignore this graphic. Otherwise, UGUI will stop propagating drag event with this graphic on top.
    /// </summary>
    public class GraphicIgnoreRaycast : UnityBehaviour, ICanvasRaycastFilter
    {
        public virtual bool IsRaycastLocationValid(Vector2 aScreenPoint, Camera aEventCamera)
        {
            // False for every point and camera, so raycasts pass through this graphic to whatever
            // lies beneath.
            return false;
        }
    }
}
