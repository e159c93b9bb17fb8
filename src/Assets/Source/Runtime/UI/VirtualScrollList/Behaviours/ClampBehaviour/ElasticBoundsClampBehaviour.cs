/*
 * Lets the item container move past its content edges by a fraction of the viewport, then eases it
 * back inside once input stops. A drag end or wheel scroll calls DragBehaviourOnReleased. That
 * method waits until the drag behaviour stops moving, then PullBack starts a DampVector2 toward
 * the clamped position. LateUpdate advances that damper each frame and scrolls to its value. A
 * stop-moving request from the item container drops the damper.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace BelmeZa
{
    /// <summary>Bounds class behaviour that allows scrolling over the bounds</summary>
    public class ElasticBoundsClampBehaviour : AbstractClampBehaviour
    {
        /// <summary>
        /// With 0.25 and a viewport 200 units high, the content may move 50 units past each
        /// vertical edge; the same ratio of the width applies horizontally.
        /// </summary>
        [Tooltip("[0-1] The ratio of the viewport size that is allowed to scroll over")]
        public float m_Tolerance;
        /// <summary>
        /// Init replaces both components with their absolute values; PullBack chooses the sign from
        /// the direction of the target.
        /// </summary>
        [Tooltip("The velocity at which the scroll back will be applied when the mouse is released")]
        public Vector2 m_ScrollBackVelocity;
        
        private IDragBehaviour m_DragBehaviour;
        private IVirtualScrollbar m_Scrollbar;
        private IMouseWheelController m_MouseWheel;
        
        protected DampVector2 m_PositionDamping;
        
        public override void Init(IVirtualScrollListConfig aConfig)
        {
            base.Init(aConfig);
            
            // The drag behaviour is subscribed without a null check, so the config is expected to
            // provide one; the mouse wheel is optional.
            m_DragBehaviour = m_Config.GetBehaviour<IDragBehaviour>();
            m_Scrollbar = m_Config.Scrollbar<IVirtualScrollbar>();
            m_MouseWheel = m_Config.MouseWheelController<IMouseWheelController>();
            
            m_ItemContainer.StopMovingRequested += Reset;
            m_DragBehaviour.DragEnd += OnDragEnd;
            if (m_MouseWheel.IsNotNull())
                m_MouseWheel.PostScroll += OnMouseWheelScroll;

            m_ScrollBackVelocity = new Vector2(Mathf.Abs(m_ScrollBackVelocity.x), Mathf.Abs(m_ScrollBackVelocity.y));
        }

        protected override void OnDestroy()
        {
            
            if (m_ItemContainer.IsNotNull())
                m_ItemContainer.StopMovingRequested -= Reset;
            
            if (m_DragBehaviour.IsNotNull())
                m_DragBehaviour.DragEnd -= OnDragEnd;

            if (m_MouseWheel.IsNotNull())
                m_MouseWheel.PostScroll -= OnMouseWheelScroll;
            
            m_DragBehaviour = null;
            m_Scrollbar = null;
            m_MouseWheel = null;
            m_PositionDamping = null;
            
            base.OnDestroy();
        }

        #region IClampBehaviour
        public override Vector3 Clamp(Vector3 aValue)
        {
            // The value is limited to the tolerance band while a drag or scroll is under way, or
            // when the content is no taller than the viewport; otherwise it is returned as given.
            return !ShouldClamp() ? Clamp_Internal(aValue, m_Tolerance) : aValue;
        }
        #endregion
        
        protected virtual void OnDragEnd(PointerEventData aEventData)
        {
            DragBehaviourOnReleased();
        }

        protected virtual void OnMouseWheelScroll()
        {
            DragBehaviourOnReleased();
        }

        protected virtual void DragBehaviourOnReleased()
        {
            // Damper
            m_DragBehaviour.IsMovingChanged -= OnIsMovingChanged;
            // Unsubscribing first keeps the handler from being added twice. A momentum drag can
            // still be moving after DragEnd, so the pull-back then waits for IsMovingChanged
            // instead of fighting the momentum damper.
            if (m_DragBehaviour.IsMoving)
                m_DragBehaviour.IsMovingChanged += OnIsMovingChanged;
            else
                PullBack();
        }

        private void PullBack()
        {
            // The target comes from the single-argument Clamp_Internal, which takes no tolerance.
            var targetPos = Clamp_Internal(m_ItemContainer.LocalPosition);
            // Each axis gets the configured speed, signed toward the target: x is negative when
            // the target lies left of the container, and y is positive when it lies above.
            var velocity = new Vector2(targetPos.x < m_ItemContainer.LocalPosition.x ? -Mathf.Abs(m_ScrollBackVelocity.x) : Mathf.Abs(m_ScrollBackVelocity.x), targetPos.y > m_ItemContainer.LocalPosition.y ? Mathf.Abs(m_ScrollBackVelocity.y) : -Mathf.Abs(m_ScrollBackVelocity.y));
            // No damper is created when the container already sits at the target, so
            // m_PositionDamping keeps its previous value.
            if (targetPos != m_ItemContainer.LocalPosition)
                m_PositionDamping = DampVector2.Start(velocity, Time.time, m_ItemContainer.LocalPosition, targetPos);
        }

        private void OnIsMovingChanged(bool aValue)
        {
            m_DragBehaviour.IsMovingChanged -= OnIsMovingChanged;
            PullBack();
        }

        protected virtual void LateUpdate()
        {
            if (m_PositionDamping.IsNull())
                return;

            Vector2 value;
            // Update returns true on the final step; the damper is cleared, but its last value is
            // still applied below.
            if (m_PositionDamping.Update(Time.time, out value))
                m_PositionDamping = null;
            
            var damperTranslate = new Vector3(value.x, value.y, m_ItemContainer.LocalPosition.z);
            // A position outside the tolerance band ends the animation, though that position is
            // still passed to ScrollTo.
            var isClamping = ClampIfRequired(m_Tolerance, ref damperTranslate);
            
            if (isClamping)
                m_PositionDamping = null;
            
            m_ScrollBehaviour.ScrollTo(true, damperTranslate);
        }

        protected virtual bool ShouldClamp()
        {
            return !m_DragBehaviour.IsMoving && 
                   !IsScrolling() && 
                   m_ItemContainer.MaxHeight > m_Viewport.Height;
        }
        
        protected virtual bool IsScrolling()
        {
            return (m_Scrollbar != null && m_Scrollbar.IsScrolling) || 
                   (m_MouseWheel.IsNotNull() && m_MouseWheel.IsScrolling);
        }

        protected virtual void Reset()
        {
            m_PositionDamping = null;
        }

        #region IAbstractClampBehaviour
        /// <returns>True if value was clamped, false otherwise</returns>
        public override bool ClampIfRequired(ref Vector3 aValue)
        {
            Vector3 clampedTranslate = base.Clamp(aValue);
            bool isClamped = clampedTranslate != aValue;
            aValue = clampedTranslate;
            return isClamped;
        }
        #endregion
        
        /// <returns>True if value was clamped, false otherwise</returns>
        protected virtual bool ClampIfRequired(float aTolerance, ref Vector3 aPosition)
        {
            Vector3 clampedTranslate = Clamp_Internal(aPosition, aTolerance);
            return clampedTranslate != aPosition;
        }

        protected virtual Vector3 Clamp_Internal(Vector3 aValue, float aTolerance)
        {
            if (!m_LockY)
            {
                // Content shorter than the viewport falls back to the single-argument clamp.
                if (m_Viewport.Height > m_ItemContainer.MaxHeight) {
                    aValue = Clamp_Internal(aValue);
                } else {
                    // Example: MaxTop 500, viewport Top 100, Height 200 and tolerance 0.25 give
                    // maxValue -450. MaxBottom -300 and viewport Bottom -100 give minValue 250, so
                    // y is kept within -450 to 250.
                    float maxValue = -(m_ItemContainer.MaxTop - m_Viewport.Top + (m_Viewport.Height*aTolerance));
                    if (aValue.y < maxValue)
                        aValue.y = maxValue;
                    float minValue = -(m_ItemContainer.MaxBottom - m_Viewport.Bottom - (m_Viewport.Height*aTolerance));
                    if (aValue.y > minValue)
                        aValue.y = minValue;
                }

            }
            
            if (!m_LockX)
            {
                if (m_Viewport.Width > m_ItemContainer.MaxWidth)
                {
                    aValue = Clamp_Internal(aValue);
                }
                else
                {
                    // Horizontal limits mirror the vertical ones: x is kept at or below minValue
                    // and at or above maxValue, each widened by Width times aTolerance.
                    var minValue = -(m_ItemContainer.MaxLeft - m_Viewport.Left - (m_Viewport.Width * aTolerance));
                    if (aValue.x > minValue)
                        aValue.x = minValue;
                    var maxValue = -(m_ItemContainer.MaxRight - m_Viewport.Right + (m_Viewport.Width * aTolerance));
                    if (aValue.x < maxValue)
                        aValue.x = maxValue;
                }

            }
            
            return aValue;
        }
    }
}
