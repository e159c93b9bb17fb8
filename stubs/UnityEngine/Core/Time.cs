// Stand-in for UnityEngine.Time: simulated, each frame advances by a fixed step so runs repeat; realtimeSinceStartup is
// the real time since start, as in Unity.
namespace UnityEngine
{
	public static class Time
	{
		internal static float s_Unscaled;
		internal static float s_Scaled;
		internal static float s_LevelLoadTime;
		internal static float s_DeltaTime;
		internal static float s_UnscaledDelta;
		internal static int s_FrameCount;
		private static readonly System.Diagnostics.Stopwatch s_Real = System.Diagnostics.Stopwatch.StartNew();

		public static float time { get { return s_Scaled; } }
		public static float unscaledTime { get { return s_Unscaled; } }
		public static float deltaTime { get { return s_DeltaTime; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDelta; } }
		/// <summary>
		/// Unsmoothed here and always equal to deltaTime; Unity smooths it over recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return s_DeltaTime; } }
		public static float realtimeSinceStartup { get { return (float)s_Real.Elapsed.TotalSeconds; } }
		public static float timeSinceLevelLoad { get { return s_Scaled - s_LevelLoadTime; } }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		/// <summary>
		/// Same as time here; Unity advances it in fixedDeltaTime steps.
		/// </summary>
		public static float fixedTime { get { return s_Scaled; } }
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static int frameCount { get { return s_FrameCount; } }

		internal static void Advance(float step)
		{
			s_FrameCount++;
			s_UnscaledDelta = step;
			s_Unscaled += step;
			s_DeltaTime = step * timeScale;
			s_Scaled += s_DeltaTime;
		}
	}
}
