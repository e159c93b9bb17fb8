// Stand-in for UnityEngine's FontStyle enum (Unity's values).
namespace UnityEngine
{
	public enum FontStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldAndItalic = 3,
	}
}
