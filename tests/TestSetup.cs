using Xunit;

// The engine stand-in keeps one scene: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Engine
{
	public static void Frames(int aCount)
	{
		UnityStubs.Log.Echo = false;
		for (int i = 0; i < aCount; i++) UnityStubs.EngineLoop.Frame();
	}
}
