using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStubs;
using Xunit;

// The login screen as the game shows it after the title: boot as the player does (Thanos scene, then the game's boot
// prefab with AppManager and its managers), wait for the templates, change to the login screen, then use its controls.
public class LoginScreenTests : IDisposable
{
	private readonly GameServer.GameServerHost mServer;

	public LoginScreenTests()
	{
		Application.SetPersistentDataPath(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "login-tests-" + Guid.NewGuid().ToString("N")));
		mServer = Engine.StartServer();
		foreach (string asset in new[] { "Config/PopupGameConfiguration", "Config/ProfileGameConfiguration" }) Resources.Load<ScriptableConfiguration>(asset).Initialize();
		Application.logMessageReceived += (c, st, t) => System.Console.WriteLine("[" + t + "] " + c + (t == LogType.Exception ? st : ""));
		SceneManager.sceneLoaded += OnSceneLoaded;
		UnityEngine.Object.Instantiate(Resources.Load<GameObject>("ThanosBoot")).name = "ThanosBoot";
		Engine.RunUntil(() => SlingoScreenManager.Instance != null && allalor.common.patterns.Singleton<com.garrarel.snowstorm.template.TemplateManager>.Instance.GetFirstTemplate<com.garrarel.slingo.templates.LoginConfig>() != null);
		SlingoScreenManager.Instance.ChangeScreen(EScreens.Game.LoginScreen);
		Engine.RunUntil(() => Shown("LoginScreen/EmailButton"));
		Engine.Frames(5);
	}

	private static void OnSceneLoaded(Scene aScene, LoadSceneMode aMode)
	{
		if (aScene.buildIndex != 1) return;
		SceneManager.sceneLoaded -= OnSceneLoaded;
		UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Boot")).name = "Boot";
	}

	public void Dispose()
	{
		SceneManager.sceneLoaded -= OnSceneLoaded;
		foreach (GameObject go in EngineLoop.Roots()) UnityEngine.Object.Destroy(go);
		Engine.Frames(2);
		mServer.Dispose();
		Environment.SetEnvironmentVariable("FACEBOOK_TEST_USER", null);
	}

	private static bool Shown(string aPath)
	{
		GameObject go = ScreenDump.Find(aPath);
		return go != null && go.activeInHierarchy;
	}

	private static void Input(string aCommand, string aArg)
	{
		Assert.True(PlayerInput.Run(aCommand, aArg));
		Engine.Frames(2);
	}

	private static string Text(string aPath)
	{
		return ScreenDump.Find(aPath).GetComponent<UILabel>().text;
	}

	[Fact]
	public void CreatesAnEmailAccountAndLogsIn()
	{
		Input("click", "LoginScreen/EmailButton");
		Input("type", "EmailLoginPanel/EmailInput ada@example.com");
		Input("click", "EmailLoginPanel/AcceptButton");
		Engine.RunUntil(() => Shown("CreatePasswordLoginPanel/ConfirmPasswordInput"));
		Input("type", "CreatePasswordLoginPanel/PasswordInput secret1");
		Input("type", "CreatePasswordLoginPanel/ConfirmPasswordInput secret1");
		Input("click", "CreatePasswordLoginPanel/AcceptButton");
		Engine.RunUntil(() => Shown("GenericMessagePopupScreen/Container/OkayButton"));
		Engine.Frames(30);
		System.Console.WriteLine(ScreenDump.Print());
		Input("click", "GenericMessagePopupScreen/Container/OkayButton");
		Engine.Frames(100);
		System.Console.WriteLine(ScreenDump.Print());
	}
}
