using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Frame rate measured over intervals: call Update() once a frame; at the end of each interval
    /// FPS is refreshed and IsUpdated is true for that frame.
    /// </summary>
    public class FPSTracker
    {
        private readonly float mInterval;
        private float mIntervalStart;
        private int mFrames;

        public FPSTracker(int aTargetFPS, float aInterval)
        {
            mInterval = aInterval;
            mIntervalStart = Time.realtimeSinceStartup;
            FPS = aTargetFPS;
        }

        public float FPS { get; private set; }

        public bool IsUpdated { get; private set; }

        public void Update()
        {
            mFrames++;
            float lElapsed = Time.realtimeSinceStartup - mIntervalStart;
            IsUpdated = lElapsed >= mInterval && lElapsed > 0f;
            if (IsUpdated)
            {
                FPS = mFrames / lElapsed;
                mFrames = 0;
                mIntervalStart = Time.realtimeSinceStartup;
            }
        }
    }
}
