// Stand-in for UnityEngine's SpriteMeshType enum (Unity's values).
namespace UnityEngine
{
	public enum SpriteMeshType
	{
		FullRect = 0,
		Tight = 1,
	}
}
