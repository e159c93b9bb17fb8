/*
 * This models decelerating one-dimensional motion. The position follows start + v·t − d·t², so the
 * motion peaks at t = v/(2d) after travelling v²/(4d), and EndPosition and
 * DecelerationToReachTarget apply this formula in each direction. Start takes the deceleration's
 * sign from the speed and derives the end point, while StartWithEndPosition derives the
 * deceleration from a desired end point. Update returns false while the position still advances in
 * the speed's direction, then returns true and snaps to the end once the motion would turn back.
 */
using UnityEngine;

namespace BelmeZa
{
    public class DampFloat
    {
        private readonly float m_StartSpeed;
        private readonly float m_Deceleration;
        private readonly float m_StartPosition;
        private readonly float m_StartTime;
        private readonly float m_EndPosition;
        private float m_LastDelta;

        public const float VELOCITY_EPSILON = 0.001f;

        public DampFloat(float aStartSpeed, float aDeceleration, float aStartTime, float aStartPosition, float aEndPosition)
        {
            m_StartSpeed = aStartSpeed;
            m_Deceleration = aDeceleration;
            m_StartTime = aStartTime;
            m_StartPosition = aStartPosition;
            m_EndPosition = aEndPosition;
            // The last delta starts at the extreme opposite to the motion, so the first Update
            // always counts as still moving; with zero speed it counts as finished at once.
            m_LastDelta = aStartSpeed < 0 ? float.MaxValue : float.MinValue;
        }

        public bool Update(float aCurrentTime, out float aValue)
        {
            float aDeltaTime = aCurrentTime - m_StartTime;
            float aDelta = m_StartSpeed * aDeltaTime - m_Deceleration * (aDeltaTime * aDeltaTime);
            aValue = m_StartPosition + aDelta;
            // Example: speed 10 and deceleration 2.5 give deltas of 7.5, 10 and 7.5 at t = 1, 2
            // and 3, so the calls at t = 1 and t = 2 return false and the call at t = 3 returns
            // true with the end position.
            if (m_StartSpeed < 0 && m_LastDelta > aDelta || m_StartSpeed > 0 && m_LastDelta < aDelta)
            {
                m_LastDelta = aDelta;
                return false;
            }
            else
            {
                // Snapping to the stored end keeps the value from drifting back past the peak on
                // later frames.
                aValue = m_EndPosition;
                return true;
            }
        }

        public static DampFloat Start(float aSpeed, float aDeceleration, float aCurrentTime, float aCurrentPosition)
        {
            // The deceleration takes the speed's sign, so the distance from EndPosition points the
            // same way as the motion.
            aDeceleration = aSpeed > 0 ? Mathf.Abs(aDeceleration) : -Mathf.Abs(aDeceleration);

            float aEndPosition = EndPosition(aSpeed, aDeceleration, aCurrentPosition);

            return StartWithEndPosition(aSpeed, aCurrentTime, aCurrentPosition, aEndPosition);
        }

        /// <summary>
        /// Given a start speed, current and end positions, returns the damping needed to reach there.
        /// NOTE: start speed has to be - +, meaning if target > start, start must be positive.
        /// </summary>
        /// <param name="aSpeed">Starting speed.</param>
        /// <param name="aCurrentPosition">Current position.</param>
        /// <param name="aEndPosition">Ending position.</param>
        public static DampFloat StartWithEndPosition(float aSpeed, float aCurrentTime, float aCurrentPosition, float aEndPosition)
        {
            // Speeds below the epsilon return null, so callers must treat a null damping as no
            // motion.
            if (Mathf.Abs(aSpeed) < VELOCITY_EPSILON)
                return null;
            float aDeceleration = DecelerationToReachTarget(aSpeed, aCurrentPosition, aEndPosition);
            return new DampFloat(aSpeed, aDeceleration, aCurrentTime, aCurrentPosition, aEndPosition);
        }

        public static float EndPosition(float aSpeed, float aDeceleration, float aCurrentPosition)
        {
            float aSquare = aSpeed * aSpeed;
            float aDivisor = 4 * aDeceleration;
            // Example: speed 10 and deceleration 2.5 give 100 / 10 = 10 units; a deceleration of
            // zero gives an infinite distance.
            float aDistance = aSquare / aDivisor;
            float aEnd = aDistance + aCurrentPosition;

            return aEnd;
        }

        public static float DecelerationToReachTarget(float aSpeed, float aCurrentPosition, float aEndPosition)
        {
            return DecelerationToReachTarget(aSpeed, aEndPosition - aCurrentPosition);
        }

        public static float DecelerationToReachTarget(float aSpeed, float aDistance)
        {
            float aSquare = aSpeed * aSpeed;
            // A distance of zero divides by zero and gives an infinite deceleration.
            float aDivisor = 4 * aDistance;
            float aDeceleration = aSquare / aDivisor;
            // The sign follows the speed, not the distance. Example: speed -10 over a distance of
            // -10 gives 100 / -40 = -2.5, which peaks exactly at the target.
            return aSpeed < 0 ? -Mathf.Abs(aDeceleration) : Mathf.Abs(aDeceleration);
        }
    }
}
