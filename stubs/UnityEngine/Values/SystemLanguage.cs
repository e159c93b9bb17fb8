// Stand-in for UnityEngine's SystemLanguage enum (the device language, Unity's values): only the members the game names, and Unknown.
namespace UnityEngine
{
	public enum SystemLanguage
	{
		English = 10,
		French = 14,
		Unknown = 42,
	}
}
