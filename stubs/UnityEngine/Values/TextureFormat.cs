// Stand-in for UnityEngine's TextureFormat enum (pixel layout of a texture, Unity's values): only the members the game names, and the default RGBA32.
namespace UnityEngine
{
	public enum TextureFormat
	{
		RGBA32 = 4,
		ARGB32 = 5,
	}
}
