using System.Collections.Generic;
using System.IO;
using BelmeZa;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The title screen's loading steps (TitleModel: templates, asset bundles from the stand-in's CDN, opening them and the
// sound banks), from the boot scenes as the player starts them, until the title hands over to the login screen (no account is signed in yet).
public class TitleLoadingTests
{
	[Fact]
	public void TitleStepsRunUntilTheLoginScreenIsAsked()
	{
		// A fresh folder means the bundles are downloaded, not found from an earlier run, and
		// SavedAssets is checked below.
		Application.SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "title-" + Path.GetRandomFileName()));
		List<string> steps = new List<string>();
		bool isLoginAsked = false;
		Application.LogCallback onLog = (aText, aTrace, aType) =>
		{
			// The step name is the third word, as in "[PellaNo] loading TemplatesStart".
			if (aText.StartsWith("[PellaNo] loading ")) steps.Add(aText.Split(' ')[2]);
			if (aText.Contains("Loading RData") && aText.Contains("name=LoginScreen")) isLoginAsked = true;
		};
		Application.logMessageReceived += onLog;
		// As the player starts it, Boot is instantiated when scene 1 loads.
		System.Action<Scene, LoadSceneMode> onScene = (aScene, aMode) => { if (aScene.buildIndex == 1) Object.Instantiate(Resources.Load<GameObject>("Boot")); };
		using (GameServer.GameServerHost server = Engine.StartServer())
		{
			server.BundlesFolder = Path.Combine(Directory.GetParent(UnityStubs.Assets.Root).FullName, "AssetBundles");
			SceneManager.sceneLoaded += onScene;
			Object.Instantiate(Resources.Load<GameObject>("ThanosBoot"));
			Engine.RunUntil(() => isLoginAsked);
			// These events are static, so the handlers are removed before later tests run.
			SceneManager.sceneLoaded -= onScene;
			Application.logMessageReceived -= onLog;
		}

		Assert.Equal(new[] { "TemplatesStart", "TemplatesEnd", "AssetBundlesStart", "AssetBundlesEnd", "OpenBundlesStart", "OpenBundlesEnd" }, steps);
		Assert.True(ResourcesLoader.Instance.IsBundleAvailable("AtlasCloudHD", "SoundSFXDaub", "SoundSFX_FB_Rewards"));
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "SavedAssets", "SoundSFXDaub-1.assetbundle")));
	}
}
