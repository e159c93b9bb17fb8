// Stand-in for UnityEngine.QualitySettings: Unity's default quality levels and the current one.
namespace UnityEngine
{
	public static class QualitySettings
	{
		private static readonly string[] s_Names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		private static int s_Level = 3;

		public static string[] names { get { return (string[])s_Names.Clone(); } }

		public static void SetQualityLevel(int index)
		{
			if (index < 0 || index >= s_Names.Length) { Debug.LogWarning("SetQualityLevel: index " + index + " is out of range"); return; }
			s_Level = index;
		}
	}
}
