using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene: tests run one at a time, each leaving an empty scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: EmptyScene]

/// <summary>
/// As an assembly attribute, this runs after every test, so each one starts from an empty scene.
/// </summary>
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

	// Runs frames (at most aFrames) until the condition holds.
	public static void RunUntil(Func<bool> aDone, int aFrames = 2000)
	{
		// aDone is checked before each frame, so no frame runs if it already holds. After aFrames
		// frames the assertion below fails.
		for (int i = 0; i < aFrames && !aDone(); i++) Frames(1);
		Assert.True(aDone());
	}

	// The template census, then the template files, as the game's loading steps fetch them.
	public static void FetchTemplates()
	{
		ETemplateErrorCode? census = null, files = null;
		TemplateModule.Instance.OnTemplateCensusUpdated += aCode => census = aCode;
		TemplateModule.Instance.OnTemplateFilesUpdated += aCode => files = aCode;
		TemplateModule.Instance.FetchLatestTemplateCensus();
		RunUntil(() => census != null);
		// The files are fetched only after the census succeeds, as they are listed by it.
		Assert.Equal(ETemplateErrorCode.Success, census);
		TemplateModule.Instance.FetchLatestTemplates();
		RunUntil(() => files != null);
		Assert.Equal(ETemplateErrorCode.Success, files);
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

	// Scene 1 with the boot scene's objects but its startup (the title screen): localization, analytics, and AppManager
	// instantiating Boot.prefab's managers. The objects made are added to aObjects.
	public static void BootScene(List<GameObject> aObjects)
	{
		// The Thanos manager exists before scene 1 loads. It goes into aObjects so the caller
		// destroys it.
		GameObject thanos = new GameObject("Thanos");
		thanos.AddComponent<Thanos.Core.ThanosManager>();
		aObjects.Add(thanos);
		UnityEngine.SceneManagement.SceneManager.LoadScene(1);
		Frames(1);
		GameObject bootScene = Resources.Load<GameObject>("Boot");
		foreach (string name in new[] { "Localization", "PellaNoAnalyticsPlugin" })
		{
			GameObject go = UnityEngine.Object.Instantiate(bootScene.transform.Find(name).gameObject);
			// Instantiate adds "(Clone)" to the name; renaming keeps lookups by the boot scene's
			// names working.
			go.name = name;
			aObjects.Add(go);
		}
		AppManager boot = bootScene.GetComponentInChildren<AppManager>(true);
		GameObject app = new GameObject("AppManager");
		// AppManager is added while its object is inactive, so it does not wake before its manager
		// list is set.
		app.SetActive(false);
		AppManager appManager = app.AddComponent<AppManager>();
		// This is a copy, so the prefab's own list is never changed.
		appManager.m_ManagerList = new List<BelmeZa.RData>(boot.m_ManagerList);
		appManager.m_StartupGameObject = new GameObject("Startup");
		// The startup object starts inactive; its activation is the sign that the managers are up.
		appManager.m_StartupGameObject.SetActive(false);
		app.SetActive(true);
		aObjects.Add(app);
		aObjects.Add(appManager.m_StartupGameObject);
		RunUntil(() => appManager.m_StartupGameObject.activeSelf);
	}
}
