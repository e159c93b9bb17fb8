// Stand-in for UnityEngine's RuntimePlatform enum (where the game runs, Unity's values): the members the game names and the desktop ones a host reports.
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
	}
}
