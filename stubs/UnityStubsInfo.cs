// Stand-in: marker of the stand-in assembly for Unity and its plugins.
namespace UnityStubs
{
	public static class StubsInfo
	{
		public const string Name = "UnityStubs";
	}
}
