// Stand-in for the Facebook SDK for Unity (Facebook.Unity.FB): no network; one test user (FacebookTestUser) logs in and answers the Graph calls, callbacks come on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityStubs;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE,
	}

	public static class FB
	{
		private static int s_RequestCount;

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null && AccessToken.CurrentAccessToken.ExpirationTime > DateTime.UtcNow; }
		}

		/// <summary>
		/// The onHideUnity and authResponse arguments are ignored, unlike the SDK, which calls
		/// onHideUnity when its dialogs hide or show the game.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			ServiceCallbacks.NextFrame(() =>
			{
				IsInitialized = true;
				if (onInitComplete != null) onInitComplete();
			});
		}

		/// <summary>
		/// Only logs, where the SDK sends an app-activation event to Facebook.
		/// </summary>
		public static void ActivateApp()
		{
			if (!IsInitialized) throw new InvalidOperationException("Facebook object is not yet loaded.  Did you call FB.Init()?");
			UnityEngine.Debug.Log("[Facebook] app activated");
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			LogIn(permissions, callback);
		}

		/// <summary>
		/// This takes the same path as the read-permission login, while the SDK keeps read and
		/// publish logins apart.
		/// </summary>
		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			LogIn(permissions, callback);
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		/// <summary>
		/// Any method but GET ends in an error here and formData is ignored, unlike the Graph API,
		/// which accepts writes.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			CheckInitialized();
			ServiceCallbacks.NextFrame(() =>
			{
				object answer = null;
				string error = null;
				if (!IsLoggedIn) error = "An active access token must be used to query information about the current user.";
				else if (method != HttpMethod.GET) error = "(#200) The test user cannot write to the Graph API.";
				else answer = FacebookTestUser.Answer(query, out error);
				if (callback != null) callback(new GraphResult(answer as Dictionary<string, object>, error));
			});
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			CheckInitialized();
			ServiceCallbacks.NextFrame(() =>
			{
				AppRequestResult result;
				if (!IsLoggedIn)
				{
					result = new AppRequestResult(null, "The user is not logged in.", false);
				}
				else
				{
					// No dialog here: the request goes to the friends named, or else to every friend of the test user.
					List<string> recipients = to != null ? to.ToList() : FacebookTestUser.FriendIds();
					if (excludeIds != null) recipients = recipients.Except(excludeIds).ToList();
					if (maxRecipients.HasValue) recipients = recipients.Take(maxRecipients.Value).ToList();
					if (recipients.Count == 0)
					{
						result = new AppRequestResult(null, null, true);
					}
					else
					{
						var answer = new Dictionary<string, object>();
						answer["request"] = (++s_RequestCount).ToString();
						answer["to"] = recipients.Cast<object>().ToList();
						result = new AppRequestResult(answer, null, false);
						UnityEngine.Debug.Log("[Facebook] app request \"" + message + "\" sent to " + string.Join(",", recipients));
					}
				}
				if (callback != null) callback(result);
			});
		}

		private static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			CheckInitialized();
			List<string> asked = permissions != null ? permissions.ToList() : new List<string>();
			ServiceCallbacks.NextFrame(() =>
			{
				LoginResult result;
				string error;
				Dictionary<string, object> user = FacebookTestUser.Load(out error);
				if (error != null)
				{
					result = new LoginResult(null, error, false);
				}
				else if (user == null)
				{
					// No test user set: the user closes the login dialog.
					result = new LoginResult(null, null, true);
				}
				else
				{
					List<string> granted = FacebookTestUser.GrantedPermissions(user, asked);
					if (AccessToken.CurrentAccessToken != null && AccessToken.CurrentAccessToken.UserId == (string)user["id"])
						granted = granted.Union(AccessToken.CurrentAccessToken.Permissions).ToList();
					string token = user.ContainsKey("token") ? user["token"].ToString() : "TEST_TOKEN_" + user["id"];
					AccessToken.CurrentAccessToken = new AccessToken(token, (string)user["id"], DateTime.UtcNow.AddDays(60), granted, DateTime.UtcNow);
					result = new LoginResult(AccessToken.CurrentAccessToken, null, false);
				}
				if (callback != null) callback(result);
			});
		}

		private static void CheckInitialized()
		{
			if (!IsInitialized) throw new InvalidOperationException("Facebook object is not yet loaded.  Did you call FB.Init()?");
		}
	}
}
