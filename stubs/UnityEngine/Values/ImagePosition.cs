// Stand-in for UnityEngine's ImagePosition enum (IMGUI image placement, Unity's values).
namespace UnityEngine
{
	public enum ImagePosition
	{
		ImageLeft = 0,
		ImageAbove = 1,
		ImageOnly = 2,
		TextOnly = 3,
	}
}
