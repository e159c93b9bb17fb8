using System;
using UnityEngine;
using UnityStubs;
using Xunit;

// The account screens reached from the lobby's profile slide-in (log out, password change, Facebook link), from the
// login screen once the boot's title has handed over.
public abstract class AccountScreensTests : LoginScreenTests
{
	protected AccountScreensTests(BootedGame aGame) : base(aGame)
	{
		// The boot's title leaves as it hands over to the login screen.
		Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<TitleController>() == null);
		// The wait checks for the title's absence as well as the email button, because the title
		// shows again over the login screen after a log out.
		WaitForLoginScreen();
		SkipTutorial();
	}

	protected static void WaitForLoginScreen()
	{
		Engine.Frames(30);
		Engine.RunUntil(() => Shown("LoginScreen/EmailButton") && !Shown("TitleScreen"));
		Engine.Frames(5);
	}

	protected static void CreateAccount(string aEmail, string aPassword)
	{
		bool created = false;
		// A code other than Success leaves created false, and the wait goes on.
		Action<EAuthenticationErrorCode, CreateEmailUserAccountResponse> onCreated = (aCode, aResponse) => created = aCode == EAuthenticationErrorCode.Success;
		AuthenticationModule.Instance.OnEmailUserAccountCreated += onCreated;
		AuthenticationModule.Instance.CreateEmailUserAccount(aEmail, aPassword);
		Engine.RunUntil(() => created);
		// Unsubscribed, so a later account creation in the same game does not write to this
		// closure.
		AuthenticationModule.Instance.OnEmailUserAccountCreated -= onCreated;
	}

	protected static void SignIn(string aEmail, string aPassword)
	{
		EnterEmail(aEmail);
		// SignIn does not wait for the lobby; callers follow it with AssertLoggedInToLobby.
		Engine.RunUntil(() => Shown("PasswordLoginPanel/PasswordInput"));
		Engine.Frames(2);
		Input("type", "PasswordLoginPanel/PasswordInput " + aPassword);
		Input("click", "PasswordLoginPanel/AcceptButton");
	}

	// The side panel's profile button (LobbySlideInPanelController) opens this slide-in for an email account.
	protected static void ShowProfile()
	{
		Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<LobbyController>() != null);
		Engine.Frames(5);
		// The slide-in is opened through SlideInManager rather than by clicking the side panel's
		// button.
		SlideInManager.Instance.ShowSlideIn(EScreens.SlideInContent.ProfileSlideInScreen);
		Engine.RunUntil(() => Shown("ProfileSlideInScreen/Container/Content/LogOutButton"));
		Engine.Frames(20);
	}

	// The popup is there once its slide-in has ended.
	protected static void ClickInPopup(string aPath)
	{
		Engine.RunUntil(() => Shown(aPath));
		Engine.Frames(30);
		Input("click", aPath);
	}
}

public class LogOutTests : AccountScreensTests
{
	public LogOutTests(BootedGame aGame) : base(aGame) { }

	[Fact]
	public void LogsOutToTheTitleThenTheLoginScreen()
	{
		CreateAccount("cy@example.com", "secret1");
		SignIn("cy@example.com", "secret1");
		AssertLoggedInToLobby(ELoginProcessType.Email);
		ShowProfile();

		Input("click", "ProfileSlideInScreen/Container/Content/LogOutButton");
		ClickInPopup("ConfirmationPopupScreen/Container/OkayButton");
		Engine.RunUntil(() => Shown("TitleScreen/LoadingText"));
		// The session id and the saved login type are both cleared by the time the title shows.
		Assert.Equal(0, AuthenticationModule.Instance.UserDatabaseId);
		Assert.Equal(ELoginProcessType.None, LocalSaveManager.Instance.LoginData.LoginProcessType);

		// The title loads again, then the login screen: the same account signs in again.
		WaitForLoginScreen();
		Assert.Equal(EScreens.Game.LoginScreen, SlingoScreenManager.Instance.CurrentGameScreen);
		SignIn("cy@example.com", "secret1");
		AssertLoggedInToLobby(ELoginProcessType.Email);
	}
}

public class PasswordResetTests : AccountScreensTests
{
	public PasswordResetTests(BootedGame aGame) : base(aGame) { }

	[Fact]
	public void TemporaryPasswordSignsInThenTheLogOutAsksForANewOne()
	{
		CreateAccount("dee@example.com", "secret1");
		EnterEmail("dee@example.com");
		Engine.RunUntil(() => Shown("PasswordLoginPanel/ForgotPasswordButton"));
		Engine.Frames(2);
		Input("click", "PasswordLoginPanel/ForgotPasswordButton");

		// The server mails the temporary password: here, a line of its log.
		System.IO.TextWriter output = Console.Out;
		System.IO.StringWriter mail = new System.IO.StringWriter();
		Console.SetOut(mail);
		ClickInPopup("ConfirmationPopupScreen/Container/OkayButton");
		Engine.RunUntil(() => mail.ToString().Contains("dee@example.com"));
		Console.SetOut(output);
		// The temporary password is the last space-separated word of the logged line; Trim drops
		// the trailing newline so that word is not empty.
		string temporary = mail.ToString().Trim().Split(' ')[^1];
		// The password input can show while the confirmation popup is still up; typing waits for
		// the popup to leave.
		Engine.RunUntil(() => Shown("PasswordLoginPanel/PasswordInput") && !Shown("ConfirmationPopupScreen"));
		Engine.Frames(5);
		Input("type", "PasswordLoginPanel/PasswordInput " + temporary);
		Input("click", "PasswordLoginPanel/AcceptButton");
		AssertLoggedInToLobby(ELoginProcessType.Email);

		// The sign-out of an account on a temporary password asks for a new one, then signs out.
		ShowProfile();
		Input("click", "ProfileSlideInScreen/Container/Content/LogOutButton");
		ClickInPopup("ConfirmationPopupScreen/Container/OkayButton");
		Engine.RunUntil(() => Shown("ChangePasswordPopupScreen/Container/Input"));
		Engine.Frames(30);
		Input("type", "ChangePasswordPopupScreen/Container/Input secret2");
		Input("type", "ChangePasswordPopupScreen/Container/InputConfirm secret2");
		Input("click", "ChangePasswordPopupScreen/Container/OkayButton");
		Engine.RunUntil(() => Shown("TitleScreen"));
		WaitForLoginScreen();
		// Only the new password is used from here; neither secret1 nor the temporary one is tried
		// again.
		SignIn("dee@example.com", "secret2");
		AssertLoggedInToLobby(ELoginProcessType.Email);
	}
}

public class FacebookLinkTests : AccountScreensTests
{
	public FacebookLinkTests(BootedGame aGame) : base(aGame) { }

	[Fact]
	public void LinksAnEmailAccountToAFacebookIdentityTheServerDoesNotKnow()
	{
		// The Facebook test user's id 20002 is one the server has no account for, so the login
		// links rather than switches accounts.
		Environment.SetEnvironmentVariable("FACEBOOK_TEST_USER", "{\"id\": \"20002\", \"first_name\": \"Eve\", \"last_name\": \"Link\", \"email\": \"eve@example.com\"}");
		CreateAccount("eve@example.com", "secret1");
		SignIn("eve@example.com", "secret1");
		AssertLoggedInToLobby(ELoginProcessType.Email);
		// Kept to check that the merge leaves the email account's id unchanged.
		long account = AuthenticationModule.Instance.UserDatabaseId;
		// The lobby of a player who has sent a match (the first one shows the tutorial's match button instead).
		Engine.RunUntil(() => Shown("LobbyScreen/Tutorial/MatchButton"));
		// Forced into the default state so that the Facebook login button is reachable.
		ScreenDump.Find("LobbyScreen").GetComponent<LobbyView>().SetScreenState(ELobbyScreenState.DEFAULT);
		Engine.Frames(2);

		Input("click", "LobbyScreen/Default/LoginContainer/FacebookLoginButton");
		// The merge: the reward animation, then the account signed in again through Facebook, its data fetched once more.
		Engine.RunUntil(() => Shown("LobbyScreen/Default/Rewards/Reward1"));
		Engine.RunUntil(() => Shown("LobbyScreen/Default/InviteContainer/FriendInviteButton"));
		Assert.False(Shown("LobbyScreen/Default/LoginContainer"));
		Assert.Equal(ELoginProcessType.Facebook, AuthenticationModule.Instance.LoginType);
		Assert.Equal(ELoginProcessType.Facebook, LocalSaveManager.Instance.LoginData.LoginProcessType);
		Assert.Equal(account, AuthenticationModule.Instance.UserDatabaseId);
		Assert.False(Shown("GenericMessagePopupScreen"));
		// Logged out of Facebook so that the next tests start without a token.
		FacebookModule.Instance.LogOut();
	}
}

public class ProfileSlideInTests : AccountScreensTests
{
	public ProfileSlideInTests(BootedGame aGame) : base(aGame) { }

	private static string Picture()
	{
		return ScreenDump.Find("ProfileSlideInScreen/Container/Content/Picture").GetComponent<UITexture>().mainTexture.name;
	}

	[Fact]
	public void ShowsTheStatsAndChangesThePicture()
	{
		CreateAccount("fay@example.com", "secret1");
		SignIn("fay@example.com", "secret1");
		AssertLoggedInToLobby(ELoginProcessType.Email);
		ShowProfile();
		// A fresh account: the username is the email before the "@", level 1, no games.
		Assert.Equal("fay", Text("ProfileSlideInScreen/Container/Content/Username"));
		Assert.Equal("1", Text("ProfileSlideInScreen/Container/Content/Level"));
		Assert.Equal("0", Text("ProfileSlideInScreen/Container/Content/GamesPlayed"));
		Assert.Equal("0", Text("ProfileSlideInScreen/Container/Content/Highscore"));

		// The account's id gives its picture until it picks the other one.
		long index = AuthenticationModule.Instance.UserDatabaseId % 2;
		Assert.Equal("NonFacebookPicture" + (index + 1), Picture());
		Input("click", "ProfileSlideInScreen/Container/Content/EditButton");
		ClickInPopup("POPUP_CHANGE_PROFILE_PICTURE/Container/Pictures/Picture" + (2 - index));
		Engine.RunUntil(() => !Shown("POPUP_CHANGE_PROFILE_PICTURE"));
		// Escape closes the slide-in; it is opened again to read the saved picture.
		Input("key", "Escape");
		Engine.RunUntil(() => !Shown("ProfileSlideInScreen"));
		ShowProfile();
		Assert.Equal("NonFacebookPicture" + (2 - index), Picture());
	}
}
