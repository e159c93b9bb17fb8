// Stand-in for UnityEngine.Screen and UnityEngine.SleepTimeout: the display of a portrait phone (1080x1920).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; internal set; } = 1080;
		public static int height { get; internal set; } = 1920;
		public static float dpi { get; internal set; } = 420f;

		private static ScreenOrientation s_Orientation = ScreenOrientation.Portrait;
		public static ScreenOrientation orientation
		{
			get { return s_Orientation; }
			set
			{
				// AutoRotation keeps the current orientation; a turn swaps the sides.
				if (value == ScreenOrientation.AutoRotation) return;
				bool wasPortrait = s_Orientation == ScreenOrientation.Portrait || s_Orientation == ScreenOrientation.PortraitUpsideDown;
				bool isPortrait = value == ScreenOrientation.Portrait || value == ScreenOrientation.PortraitUpsideDown;
				if (wasPortrait != isPortrait) { int w = width; width = height; height = w; }
				s_Orientation = value;
			}
		}

		// Seconds of inactivity before the screen dims; SleepTimeout.NeverSleep or SystemSetting.
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
