// Stand-in for UnityEngine's LogType enum (kind of a log message, Unity's values).
namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4,
	}
}
