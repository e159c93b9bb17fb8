using System;
using UnityEngine;
using Xunit;

// The game's FacebookModule logging in: FB.Init, the read permissions, then the Graph "/me" call, answered for the test user.
public class FacebookLoginTests
{
	[Fact]
	public void LogsInWithTheTestUser()
	{
		// The test user is read from this variable when the Graph "/me" call is answered.
		Environment.SetEnvironmentVariable("FACEBOOK_TEST_USER", "{\"id\": \"10001\", \"first_name\": \"Ada\", \"last_name\": \"Lovelace\", \"email\": \"ada@example.com\", \"gender\": \"female\", \"locale\": \"en_GB\", \"timezone\": 0, \"age_range\": {\"min\": 21}}");
		FacebookModule module = FacebookModule.Instance;
		Engine.Frames(1);
		EFacebookErrorCode? result = null;
		module.OnFacebookLoginComplete += aCode => result = aCode;

		module.LoginToFacebook();
		// Up to 60 frames; a login that has not ended leaves result null, and the assertion fails.
		for (int i = 0; i < 60 && result == null; i++) Engine.Frames(1);

		Assert.Equal(EFacebookErrorCode.Success, result);
		Assert.True(Facebook.Unity.FB.IsLoggedIn);
		Assert.Equal("10001", module.UserFacebookId);
		Assert.Contains("user_friends", Facebook.Unity.AccessToken.CurrentAccessToken.Permissions);

		module.LogOut();
		// Cleared so that later tests do not log in as this user.
		Environment.SetEnvironmentVariable("FACEBOOK_TEST_USER", null);
		Assert.False(Facebook.Unity.FB.IsLoggedIn);

		// The graph data tracking made a bare AdModule (no ad handlers): not left to the next tests.
		if (AdModule.IsInstantiated) UnityEngine.Object.Destroy(AdModule.Instance.gameObject);
		UnityEngine.Object.Destroy(module.gameObject);
		Engine.Frames(1);
	}

	// A Graph error on "/me" once logged in (the test user gone while the token still holds) ends the login as UserNotFound.
	[Fact]
	public void GraphErrorOnTheUserEndsTheLogin()
	{
		Environment.SetEnvironmentVariable("FACEBOOK_TEST_USER", "{\"id\": \"10001\", \"first_name\": \"Ada\", \"last_name\": \"Lovelace\"}");
		FacebookModule module = FacebookModule.Instance;
		Engine.Frames(1);
		EFacebookErrorCode? result = null;
		module.OnFacebookLoginComplete += aCode => result = aCode;
		module.LoginToFacebook();
		// The second argument caps the frames to wait; the failing login below gets a higher cap.
		Engine.RunUntil(() => result != null, 60);
		Assert.Equal(EFacebookErrorCode.Success, result);

		Environment.SetEnvironmentVariable("FACEBOOK_TEST_USER", null);
		result = null;
		// The token from the first login still holds, so only the "/me" call can fail.
		module.LoginToFacebook();
		Engine.RunUntil(() => result != null, 600);
		Assert.Equal(EFacebookErrorCode.UserNotFound, result);

		module.LogOut();
		if (AdModule.IsInstantiated) UnityEngine.Object.Destroy(AdModule.Instance.gameObject);
		UnityEngine.Object.Destroy(module.gameObject);
		Engine.Frames(1);
	}
}
