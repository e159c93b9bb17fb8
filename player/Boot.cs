// The first scene: starts the game-server stand-in, points the game at it, and instantiates the boot prefab.
using UnityEngine;

public static class Boot
{
	public static void Start()
	{
		GameObject boot = Resources.Load<GameObject>("Boot");
		if (boot == null) { Debug.LogError("Resources/Boot.prefab is missing"); return; }
		GameObject scene = Object.Instantiate(boot);
		scene.name = boot.name;
	}

	public static void Stop() { }
}
