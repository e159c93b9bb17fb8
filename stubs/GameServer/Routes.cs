// Stand-in for the game's REST server: the routes, each answering from what the client sent and the state it keeps.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class GameServerHost
	{
		private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		private void RegisterRoutes()
		{
			Route("GET", "/time", c => new JObject { ["time"] = (long)(DateTime.UtcNow - UnixEpoch).TotalMilliseconds });
			RegisterTemplateRoutes();
			RegisterBundleRoutes();
			RegisterProfileRoutes();
			RegisterChallengeRoutes();
			RegisterSocialRoutes();
			Route("GET", "/client/version", c => new JObject { ["minimumVersion"] = MinimumVersion, ["currentVersion"] = CurrentVersion, ["maximumVersion"] = CurrentVersion, ["androidAppUrl"] = "market://details?id=com.garrarel.slingo", ["iOSAppUrl"] = "itms-apps://itunes.apple.com/app/slingo" });

			// Accounts
			Route("GET", "/v1/auth/status", c =>
			{
				// The client escapes the address once more than the query string does.
				string email = c.Query.ContainsKey("email") ? Uri.UnescapeDataString(c.Query["email"]) : null;
				Account a = m_Accounts.FirstOrDefault(x => x.Email == email);
				if (a == null) return Status("AuthEmailDoesntExist");
				if (PlayerOf(a).NeedsPasswordReset) return Status("AuthNeedPasswordReset");
				return a.Password == null ? Status(a.FacebookId != null ? "AuthFacebookAccountAlreadyExists" : "AuthPleaseSetPassword") : new JObject();
			});
			Route("POST", "/auth/create", c =>
			{
				string email = (string)c.Body["email"];
				if (string.IsNullOrEmpty(email) || !email.Contains("@")) return Status("AuthInvalidEmailFormat");
				if (m_Accounts.Any(x => x.Email == email)) return Status("AuthEmailAlreadyExist");
				Account a = new Account { Id = m_Accounts.Count + 1, Email = email, Password = (string)c.Body["password"] };
				m_Accounts.Add(a);
				return new JObject { ["password"] = a.Password };
			});
			Route("POST", "/auth", c =>
			{
				Account a = m_Accounts.FirstOrDefault(x => x.Email == (string)c.Body["email"]);
				if (a == null) return Status("AuthEmailDoesntExist");
				if (a.Password != (string)c.Body["password"]) return Status("AuthEmailAndPasswordDoesntMatch");
				return new JObject { ["id"] = a.Id, ["token"] = OpenSession(a) };
			});
			Route("POST", "/auth/facebook", c =>
			{
				string fbToken = (string)c.Body["token"];
				if (string.IsNullOrEmpty(fbToken)) return Status("AuthFacebookFailedToRetrieveInfo");
				Account a = m_Accounts.FirstOrDefault(x => x.FacebookId == fbToken);
				if (a == null) { a = new Account { Id = m_Accounts.Count + 1, FacebookId = fbToken, Name = "Player " + (m_Accounts.Count + 1) }; m_Accounts.Add(a); }
				return new JObject { ["id"] = a.Id, ["token"] = OpenSession(a), ["facebookId"] = a.FacebookId, ["name"] = a.Name };
			});
			Route("POST", "/auth/signout", c =>
			{
				// An account on a temporary password sets a new one before it leaves.
				if (PlayerOf(Authorized(c)).NeedsPasswordReset) return Status("AuthNeedPasswordReset");
				m_Sessions.Remove(c.Token);
				return new JObject();
			});
			Route("POST", "/profile/locale/{0}", c =>
			{
				Authorized(c).Locale = c.Query["{0}"];
				return new JObject();
			});
		}

		private static JObject Status(string statusCode) { return new JObject { ["statusCode"] = statusCode }; }

		// The Facebook id of the user an access token was given to, as the server asks Facebook: here the Facebook
		// stand-in's test user (the FACEBOOK_TEST_USER setting, inline JSON or a file) and the token it gives ("token",
		// else TEST_TOKEN_ and the id); a token it did not give stays as it is. The friends Facebook lists for that user
		// play the game: each has an account here.
		private string FacebookIdOf(string aToken)
		{
			string setting = Environment.GetEnvironmentVariable("FACEBOOK_TEST_USER");
			if (string.IsNullOrWhiteSpace(setting)) return aToken;
			JObject user = JObject.Parse(setting.TrimStart().StartsWith("{") ? setting : File.ReadAllText(setting));
			string id = (string)user["id"];
			if (aToken != ((string)user["token"] ?? "TEST_TOKEN_" + id)) return aToken;
			foreach (JToken friend in user["friends"] ?? new JArray())
			{
				if (m_Accounts.Any(a => a.FacebookId == (string)friend["id"])) continue;
				m_Accounts.Add(new Account { Id = m_Accounts.Count + 1, FacebookId = (string)friend["id"], Name = ((string)friend["first_name"] + " " + (string)friend["last_name"]).Trim() });
			}
			return id;
		}
	}
}
