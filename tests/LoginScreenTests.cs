using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStubs;
using Xunit;

// The game booted once as the player does (Thanos scene, then the game's boot prefab: AppManager and its managers)
// against the game-server stand-in, left when the title has loaded the templates.
public class BootedGame : IDisposable
{
	private readonly GameServer.GameServerHost mServer;

	public BootedGame()
	{
		// A new folder, named by a GUID, for each process, so no login saved by an earlier run is
		// read.
		Application.SetPersistentDataPath(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "login-tests-" + Guid.NewGuid().ToString("N")));
		mServer = Engine.StartServer();
		foreach (string asset in new[] { "Config/PopupGameConfiguration", "Config/ProfileGameConfiguration" }) Resources.Load<ScriptableConfiguration>(asset).Initialize();
		// Hooked before ThanosBoot is made, because that scene's load is what brings in Boot.
		SceneManager.sceneLoaded += OnSceneLoaded;
		UnityEngine.Object.Instantiate(Resources.Load<GameObject>("ThanosBoot")).name = "ThanosBoot";
		// The title screen's first loading step: the templates, handed to the modules.
		Engine.RunUntil(() => BelmeZa.MonoSingleton<PurchaseModule>.IsInstantiated && PurchaseModule.Instance.CoinsShopConfiguration != null);
	}

	private static void OnSceneLoaded(Scene aScene, LoadSceneMode aMode)
	{
		// Only the load of build index 1 brings in Boot. The handler unhooks itself so Boot is
		// made only once.
		if (aScene.buildIndex != 1) return;
		SceneManager.sceneLoaded -= OnSceneLoaded;
		UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Boot")).name = "Boot";
	}

	public void Dispose()
	{
		// Every root is destroyed, and two frames let the destroys finish before the server stops.
		foreach (GameObject go in EngineLoop.Roots()) UnityEngine.Object.Destroy(go);
		Engine.Frames(2);
		mServer.Dispose();
	}
}

// The login screen, shown as the title hands over, used through its own controls: each test starts with no saved login.
// The scene is emptied after each test and the game boots once a process: one test a class (tests/run runs each class alone).
public abstract class LoginScreenTests : IClassFixture<BootedGame>, IDisposable
{
	protected LoginScreenTests(BootedGame aGame)
	{
		// Each test gets a new instance of this class, so the saved login is cleared before every
		// test while the booted game stays shared.
		LocalSaveManager.Instance.LoginData.UpdateValues(ELoginProcessType.None, string.Empty, string.Empty);
		// Turned on again for each test; SkipTutorial turns it off only for the tests that go
		// straight to the lobby.
		FtueModule.Instance.m_TutorialEnabled = true;
		// The email button must show with the password panel hidden. Five more frames then let the
		// screen settle before any input.
		Engine.RunUntil(() => Shown("LoginScreen/EmailButton") && !Shown("PasswordLoginPanel"));
		Engine.Frames(5);
	}

	public void Dispose()
	{
		// Cleared so the Facebook user set by one test reaches no later test in the process.
		Environment.SetEnvironmentVariable("FACEBOOK_TEST_USER", null);
	}

	protected static bool Shown(string aPath)
	{
		GameObject go = ScreenDump.Find(aPath);
		return go != null && go.activeInHierarchy;
	}

	protected static void Input(string aCommand, string aArg)
	{
		// Each command must be carried out; two frames then let the screen answer it.
		Assert.True(PlayerInput.Run(aCommand, aArg));
		Engine.Frames(2);
	}

	protected static string Text(string aPath)
	{
		return ScreenDump.Find(aPath).GetComponent<UILabel>().text;
	}

	// The how-to-play FTUE is off: a new account goes straight on to the lobby.
	protected static void SkipTutorial()
	{
		FtueModule.Instance.m_TutorialEnabled = false;
	}

	protected static void EnterEmail(string aEmail)
	{
		Input("click", "LoginScreen/EmailButton");
		Input("type", "EmailLoginPanel/EmailInput " + aEmail);
		Input("click", "EmailLoginPanel/AcceptButton");
	}

	protected static void AssertLoggedInToLobby(ELoginProcessType aLoginType)
	{
		Engine.RunUntil(() => SlingoScreenManager.Instance.CurrentGameScreen == EScreens.Game.LobbyScreen);
		Assert.Equal(aLoginType, AuthenticationModule.Instance.LoginType);
		// An id above zero means the server gave the account one.
		Assert.True(AuthenticationModule.Instance.UserDatabaseId > 0);
		Assert.Equal(aLoginType, LocalSaveManager.Instance.LoginData.LoginProcessType);
	}
}

public class LoginEmailAccountTests : LoginScreenTests
{
	public LoginEmailAccountTests(BootedGame aGame) : base(aGame) { }

	[Fact]
	public void CreatesAnEmailAccountAndLogsIn()
	{
		SkipTutorial();
		EnterEmail("ada@example.com");
		Engine.RunUntil(() => Shown("CreatePasswordLoginPanel/ConfirmPasswordInput"));
		Input("type", "CreatePasswordLoginPanel/PasswordInput secret1");
		Input("type", "CreatePasswordLoginPanel/ConfirmPasswordInput secret1");
		Input("click", "CreatePasswordLoginPanel/AcceptButton");

		// "Your account was created", then the login with the new account.
		Engine.RunUntil(() => Shown("GenericMessagePopupScreen/Container/OkayButton"));
		// These frames let the popup finish showing before its message is read and its buttons are
		// used.
		Engine.Frames(30);
		Assert.Equal(EEmailsigninStringId.GetString(EEmailsigninStringId.EMAILSIGNIN_TOASTER_CONFIRMACCOUNTCREATION), Text("GenericMessagePopupScreen/Container/Message"));
		// The open popup takes the clicks: the login screen's panel under it is not reached.
		Input("click", "CreatePasswordLoginPanel/CancelButton");
		// The panel still showing means the cancel click went nowhere.
		Assert.True(Shown("CreatePasswordLoginPanel/ConfirmPasswordInput"));
		Input("click", "GenericMessagePopupScreen/Container/OkayButton");

		AssertLoggedInToLobby(ELoginProcessType.Email);
		Assert.Equal("ada@example.com", LocalSaveManager.Instance.LoginData.EmailAddress);
		// The user name is the part of the address before the @, here "ada".
		Assert.Equal("ada", ProfileModule.Instance.UserName);
	}
}

public class LoginLongDomainEmailTests : LoginScreenTests
{
	public LoginLongDomainEmailTests(BootedGame aGame) : base(aGame) { }

	[Fact]
	public void AcceptsAnAddressWhoseDomainEndsInMoreThanFourLetters()
	{
		EnterEmail("cleo@example.travel");
		// The domain ends in six letters. The password creation panel showing means the address
		// was accepted.
		Engine.RunUntil(() => Shown("CreatePasswordLoginPanel/ConfirmPasswordInput"));
	}
}

public class LoginWrongPasswordTests : LoginScreenTests
{
	public LoginWrongPasswordTests(BootedGame aGame) : base(aGame) { }

	[Fact]
	public void RefusesAWrongPassword()
	{
		bool created = false;
		Action<EAuthenticationErrorCode, CreateEmailUserAccountResponse> onCreated = (aCode, aResponse) => created = aCode == EAuthenticationErrorCode.Success;
		AuthenticationModule.Instance.OnEmailUserAccountCreated += onCreated;
		// The account is made straight through AuthenticationModule, so the address leads to the
		// password panel, not to account creation.
		AuthenticationModule.Instance.CreateEmailUserAccount("bob@example.com", "right-one");
		Engine.RunUntil(() => created);
		AuthenticationModule.Instance.OnEmailUserAccountCreated -= onCreated;

		EnterEmail("bob@example.com");
		Engine.RunUntil(() => Shown("PasswordLoginPanel/PasswordInput"));
		// The panel's Start (which disables Accept until a password is typed) runs on the frame after it shows.
		Engine.Frames(1);
		Input("type", "PasswordLoginPanel/PasswordInput wrong-one");
		Input("click", "PasswordLoginPanel/AcceptButton");

		string mismatch = EEmailsigninStringId.GetString(EEmailsigninStringId.EMAILSIGNIN_POPUP_DESC_WRONGPASSWORD);
		Engine.RunUntil(() => Shown("PasswordLoginPanel/PasswordError") && Text("PasswordLoginPanel/PasswordError") == mismatch);
		Assert.True(Shown("PasswordLoginPanel/PasswordErrorIcon"));
		Assert.NotEqual(EScreens.Game.LobbyScreen, SlingoScreenManager.Instance.CurrentGameScreen);
		// A refused password leaves no login saved.
		Assert.Equal(ELoginProcessType.None, LocalSaveManager.Instance.LoginData.LoginProcessType);
	}
}

public class LoginFacebookTests : LoginScreenTests
{
	public LoginFacebookTests(BootedGame aGame) : base(aGame) { }

	[Fact]
	public void LogsInWithFacebook()
	{
		// The Facebook test user is read from this variable; Dispose clears it.
		Environment.SetEnvironmentVariable("FACEBOOK_TEST_USER", "{\"id\": \"10001\", \"first_name\": \"Ada\", \"last_name\": \"Lovelace\", \"email\": \"ada@example.com\"}");
		SkipTutorial();
		Input("click", "LoginScreen/FacebookButton");

		AssertLoggedInToLobby(ELoginProcessType.Facebook);
		Assert.True(Facebook.Unity.FB.IsLoggedIn);
		// The user name is the first name followed by the initial of the last name.
		Assert.Equal("Ada L.", ProfileModule.Instance.UserName);
		// Logged out so the Facebook session does not outlast the test.
		FacebookModule.Instance.LogOut();
	}
}
