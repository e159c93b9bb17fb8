// Stand-in for UnityEngine's AnimatorUpdateMode enum (Unity's values).
namespace UnityEngine
{
	public enum AnimatorUpdateMode
	{
		Normal = 0,
		AnimatePhysics = 1,
		UnscaledTime = 2,
	}
}
