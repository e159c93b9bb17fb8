// The first scene: starts the game-server stand-in, points the game's environment setting at it, and instantiates
// the boot prefab.
using UnityEngine;

public static class Boot
{
	private static GameServer.GameServerHost s_Server;

	public static void Start()
	{
		s_Server = new GameServer.GameServerHost();
		PointEnvironmentsAt(s_Server.Port);
		GameObject boot = Resources.Load<GameObject>("Boot");
		if (boot == null) { Debug.LogError("Resources/Boot.prefab is missing"); return; }
		GameObject scene = Object.Instantiate(boot);
		scene.name = boot.name;
	}

	// The environment setting the game reads its server URL from (ServerComManager.m_SelectedEnvironment).
	public static void PointEnvironmentsAt(int aPort)
	{
		EnvironmentConfigs configs = Resources.Load<EnvironmentConfigs>("Config/EnvironmentConfigs");
		foreach (EnvironmentConfigContent config in configs.environmentConfigs) config.handshakePort = aPort;
	}

	public static void Stop()
	{
		if (s_Server != null) s_Server.Dispose();
	}
}
