// Stand-in for UnityEngine's RenderTextureFormat enum (pixel layout of a render texture, Unity's values): the default ARGB32 and Default.
namespace UnityEngine
{
	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Default = 7,
	}
}
