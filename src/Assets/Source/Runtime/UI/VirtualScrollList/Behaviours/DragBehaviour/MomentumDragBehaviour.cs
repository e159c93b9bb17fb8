/*
 * Moves the content with the pointer while dragging and keeps it gliding after release. OnDrag
 * records a momentum from the latest delta. OnEndDrag starts a DampVector2 from that momentum,
 * bounded by the clamp behaviour, and LateUpdate applies it each frame. IsMoving stays true after
 * the drag ends until the damper finishes or Reset runs, and only then do other behaviours see
 * IsMovingChanged.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BelmeZa
{
    /// <summary> Drag behaviour that acts with momentum </summary>
    public class MomentumDragBehaviour : AbstractDragBehaviour
    {
        protected const int MAX_OUT_OF_BOUNDS_TOLERANCE = 100;
        protected const float MAGNITUDE_EPSILON = 0.01f;
        [Tooltip("The momentum velocity the list accumulates while dragging it.")]
        public float m_MomentumVelocity = 10;
        [Tooltip("The deceleration when the drag ends")]
        public float m_Deceleration = 500;

        protected IClampBehaviour m_ClampBehaviour;
        protected Vector2 m_Momentum;
        protected DampVector2 m_PositionDamping;
        private Vector3 m_Translate;
        private bool m_Enabled;

        public override bool Enabled
        {
            get
            {
                return m_Enabled;
            }
            set
            {
                m_Enabled = value;
                // Setting Enabled to either value cancels any glide and clears IsMoving.
                Reset();
            }
        }

        #region IVirtualScrollListComponent
        public override void Init(IVirtualScrollListConfig aConfig)
        {
            base.Init(aConfig);
            m_ClampBehaviour = m_Config.GetBehaviour<IClampBehaviour>();
            // A stop request from the container, as on pointer down, cancels the glide.
            m_ItemContainer.StopMovingRequested += Reset;
        }
        
        protected override void OnDestroy()
        {
            m_ClampBehaviour = null;
            base.OnDestroy();
        }
        #endregion
        
        protected override void OnDrag(PointerEventData aEventData)
        {
            if (!Enabled)
                return;
            
            if (!IsDragging)
                m_ItemContainer.StopMoving();

            IsDragging = true;
            SetIsMoving_Internal(true);

            Vector2 scaledDelta = Vector2.Scale(aEventData.delta, m_Config.ScrollMultiplier);
            scaledDelta = Vector2.Scale(scaledDelta, m_Scroller.ScrollSpeedScaler);
            m_ScrollBehaviour.ScrollTo(true, m_ItemContainer.LocalPosition + (Vector3) scaledDelta);

            // Momentum comes only from the latest frame's delta and ignores ScrollMultiplier;
            // delta (0, 12), scaler (1, 1) and m_MomentumVelocity 10 give (0, 120).
            Vector2 velocity = Vector2.Scale(aEventData.delta, m_Scroller.ScrollSpeedScaler);
            m_Momentum = velocity*m_MomentumVelocity;

            base.OnDrag(aEventData);
        }

        protected override void OnEndDrag(PointerEventData aEventData)
        {
            // IsMoving is left true here; LateUpdate clears it when the glide ends.
            IsDragging = false;
            Vector2 deceleration = new Vector2(m_Deceleration, m_Deceleration);
            Func<Vector2, Vector2> clamp = (Vector2 a) => m_ClampBehaviour.Clamp(a);
            m_PositionDamping = DampVector2.Start(m_Momentum, deceleration, Time.time, m_ItemContainer.LocalPosition, clamp);

            base.OnEndDrag(aEventData);
        }
        
        public virtual void LateUpdate()
        {
            if (m_PositionDamping.IsNull())
                return;
            
            Vector2 val;
            // On the final step the damper is cleared, but its last value is still applied below.
            if (m_PositionDamping.Update(Time.time, out val))
            {
                m_PositionDamping = null;
                SetIsMoving_Internal(false);
            }
            
            m_Translate.x = val.x;
            m_Translate.y = val.y;
            // Only x and y come from the damper; z is kept from the container.
            m_Translate.z = m_ItemContainer.LocalPosition.z;
            m_ScrollBehaviour.ScrollTo(m_Translate);
        }

        protected virtual void Reset()
        {
            m_Momentum = Vector2.zero;
            m_PositionDamping = null;
            SetIsMoving_Internal(false);
        }
    }
}
