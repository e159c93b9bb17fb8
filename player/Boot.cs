// The first scenes: starts the game-server stand-in, points the game's environment setting at it, instantiates the
// Thanos boot scene (scene 0: ThanosManager and BootScene, which initializes Thanos with Resources/ThanosConfig and
// loads scene 1), then, when scene 1 is loaded, the boot prefab (the game's first scene: AppManager).
// The configuration assets the game reads through ScriptableConfiguration<T>.Instance are loaded first, as Unity's
// preloaded assets are.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Boot
{
	private static GameServer.GameServerHost s_Server;
	private static readonly string[] s_PreloadedAssets = { "Config/PopupGameConfiguration", "Config/ProfileGameConfiguration", "Config/PowerUpGameConfiguration" };

	public static void Start()
	{
		s_Server = new GameServer.GameServerHost();
		s_Server.TemplatesFolder = System.IO.Path.Combine(UnityStubs.Assets.Root, "Templates");
		PointEnvironmentsAt(s_Server.Port);
		SceneManager.sceneLoaded += OnSceneLoaded;
		GameObject thanos = Resources.Load<GameObject>("ThanosBoot");
		if (thanos == null) { Debug.LogError("Resources/ThanosBoot.prefab is missing"); return; }
		Object.Instantiate(thanos).name = thanos.name;
	}

	// Scene 1 is the game's first scene.
	private static void OnSceneLoaded(Scene aScene, LoadSceneMode aMode)
	{
		if (aScene.buildIndex != 1) return;
		SceneManager.sceneLoaded -= OnSceneLoaded;
		// The game's configurations are initialized once loaded (ScriptableConfiguration.Initialize has no caller in the game's
		// code), in the scene whose TemplateModule they listen to (scene 0's goes with it).
		foreach (string asset in s_PreloadedAssets) (Resources.Load<ScriptableObject>(asset) as ScriptableConfiguration)?.Initialize();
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

	// The server stand-in's week ends (the player's endweek command): this week's scores and figures become last week's.
	public static void EndWeek()
	{
		s_Server.EndWeek();
	}

	public static void Stop()
	{
		SceneManager.sceneLoaded -= OnSceneLoaded;
		if (s_Server != null) s_Server.Dispose();
	}
}
