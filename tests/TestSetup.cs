using System;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene: tests run one at a time, each leaving an empty scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: EmptyScene]

public sealed class EmptySceneAttribute : Xunit.Sdk.BeforeAfterTestAttribute
{
	public override void After(System.Reflection.MethodInfo aTest)
	{
		UnityStubs.EngineLoop.ResetScene();
	}
}

public static class Engine
{
	public static void Frames(int aCount)
	{
		UnityStubs.Log.Echo = false;
		for (int i = 0; i < aCount; i++) UnityStubs.EngineLoop.Frame();
	}

	// Runs frames (giving the local server time to answer) until the condition holds.
	public static void RunUntil(Func<bool> aDone)
	{
		for (int i = 0; i < 2000 && !aDone(); i++)
		{
			Frames(1);
			Thread.Sleep(2);
		}
		Assert.True(aDone());
	}

	// The game-server stand-in, with the game's environment setting pointed at it, as the player does.
	public static GameServer.GameServerHost StartServer()
	{
		LocalizationTests.UseRepositoryResources();
		GameServer.GameServerHost server = new GameServer.GameServerHost();
		server.TemplatesFolder = System.IO.Path.Combine(UnityStubs.Assets.Root, "Templates");
		foreach (EnvironmentConfigContent config in Resources.Load<EnvironmentConfigs>("Config/EnvironmentConfigs").environmentConfigs) config.handshakePort = server.Port;
		return server;
	}
}
