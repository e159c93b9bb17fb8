using UnityEngine;
using System;

namespace BelmeZa
{
    /// <summary>
    /// Two independent DampFloat axes. Each brakes to its own end coordinate, so the axes can
    /// finish at different times.
    /// </summary>
    public class DampVector2
    {
        protected DampFloat m_DampingX;
        protected DampFloat m_DampingY;
        protected Vector2 m_EndPosition;

        public const float VELOCITY_EPSILON = 0.001f;

        private DampVector2(Vector2 aSpeed, float aStartTime, Vector2 aStartPosition, Vector2 aEndPosition)
        {
            // DampFloat returns null for an axis whose speed is under VELOCITY_EPSILON.
            m_DampingX = DampFloat.StartWithEndPosition(aSpeed.x, aStartTime, aStartPosition.x, aEndPosition.x);
            m_DampingY = DampFloat.StartWithEndPosition(aSpeed.y, aStartTime, aStartPosition.y, aEndPosition.y);
            m_EndPosition = aEndPosition;
        }

        /// <summary>
        /// Gives the damped position at aCurrentTime. An axis without speed stays on its end position.
        /// </summary>
        /// <returns>True when both axes have reached their end position.</returns>
        /// <param name="aCurrentTime">A current time.</param>
        /// <param name="aValue">The position at that time.</param>
        public bool Update(float aCurrentTime, out Vector2 aValue)
        {
            // Preset to the end, so an axis whose damping is null (skipped by the short-circuit
            // below) still reports its end.
            float aX = m_EndPosition.x;
            float aY = m_EndPosition.y;
            bool aDoneX = m_DampingX == null || m_DampingX.Update(aCurrentTime, out aX);
            bool aDoneY = m_DampingY == null || m_DampingY.Update(aCurrentTime, out aY);
            aValue = new Vector2(aX, aY);
            return aDoneX && aDoneY;
        }

        /// <summary>
        /// This is used after creating a DampVector2 with end position adjusted by aEndPosition.
        /// The issue is the creation of DampFloat is without the EndDistance adjustment.
        /// Thus we want to recreate the DampFloat and adjust accordingly. There could be another cleaner solution, but this is the first one comes to mind.
        /// </summary>
        /// <returns>The start.</returns>
        /// <param name="aSpeed">A speed.</param>
        /// <param name="aDeceleration">A deceleration.</param>
        /// <param name="aCurrentTime">A current time.</param>
        /// <param name="aCurrentPosition">A current position.</param>
        /// <param name="aEndPosition">A end position.</param>
        public static DampVector2 Start(Vector2 aSpeed, Vector2 aDeceleration, float aCurrentTime, Vector2 aCurrentPosition, Func<Vector2, Vector2> aEndPosition)
        {
            //automatically calculate which direction the acceleration and deceleration needs to be.
            aDeceleration.x = aSpeed.x < 0 ? -Mathf.Abs(aDeceleration.x) : Mathf.Abs(aDeceleration.x);
            aDeceleration.y = aSpeed.y < 0 ? -Mathf.Abs(aDeceleration.y) : Mathf.Abs(aDeceleration.y);

            // aEndPosition receives the natural stopping point and may move it, and the returned
            // point is the real target. Example: speed (10,0), deceleration (5,5) and position
            // (0,0) give a natural end of (5,0).
            Vector2 aFinalPos = aEndPosition(EndPosition(aSpeed, aDeceleration, aCurrentPosition));
            //we need to recheck, in case our end position actually become reversed.
            aSpeed.x = aCurrentPosition.x > aFinalPos.x ? -Mathf.Abs(aSpeed.x) : Mathf.Abs(aSpeed.x);
            aSpeed.y = aCurrentPosition.y > aFinalPos.y ? -Mathf.Abs(aSpeed.y) : Mathf.Abs(aSpeed.y);
            //force recalculate
            aDeceleration.x = aSpeed.x < 0 ? -Mathf.Abs(aDeceleration.x) : Mathf.Abs(aDeceleration.x);
            aDeceleration.y = aSpeed.y < 0 ? -Mathf.Abs(aDeceleration.y) : Mathf.Abs(aDeceleration.y);

            // The target is worked out again from the natural end of the possibly flipped speed,
            // so aEndPosition runs twice with different inputs and any side effect in it happens
            // twice. Example: if x is adjusted to −3, speed x becomes −10, the natural end becomes
            // −5, and that is adjusted again. Only the sign of speed changes, never its size.
            aFinalPos = aEndPosition(EndPosition(aSpeed, aDeceleration, aCurrentPosition));
            // aDeceleration is dropped here. Each axis derives its own deceleration so that it
            // stops exactly on aFinalPos.
            return Start(aSpeed, aCurrentTime, aCurrentPosition, aFinalPos);
        }

        public static DampVector2 Start(Vector2 aSpeed, Vector2 aDeceleration, float aCurrentTime, Vector2 aCurrentPosition)
        {
            // Identity adjustment: the natural stopping point is the target.
            return Start(aSpeed, aDeceleration, aCurrentTime, aCurrentPosition, delegate(Vector2 aOutPosition)
                {
                    return aOutPosition;
                });
        }

        public static DampVector2 Start(Vector2 aSpeed, float aCurrentTime, Vector2 aCurrentPosition, Vector2 aEndPosition)
        {
            // The whole-vector check comes first. A single slow axis is still dropped later by
            // DampFloat.
            return (aSpeed.magnitude < VELOCITY_EPSILON) ? null : new DampVector2(aSpeed, aCurrentTime, aCurrentPosition, aEndPosition);
        }

        public static Vector2 EndPosition(Vector2 aSpeed, Vector2 aDeceleration, Vector2 aCurrentPosition)
        {
            return new Vector2(DampFloat.EndPosition(aSpeed.x, aDeceleration.x, aCurrentPosition.x),
                DampFloat.EndPosition(aSpeed.y, aDeceleration.y, aCurrentPosition.y));
        }
    }
}
