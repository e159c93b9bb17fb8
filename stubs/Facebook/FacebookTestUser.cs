// Stand-in internals for the Facebook SDK: the one test user, read from the FACEBOOK_TEST_USER setting (inline JSON or the path of a JSON file), and the Graph answers built from it.
// The user: {"id", "first_name", "last_name", other profile fields..., "permissions": [accepted], "friends": [{"id", "first_name", "last_name"}], "token"}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Facebook.Unity
{
	internal static class FacebookTestUser
	{
		public const string Setting = "FACEBOOK_TEST_USER";

		private static readonly string[] s_PrivateKeys = { "permissions", "friends", "token" };

		// Null (and no error) when no test user is set.
		public static Dictionary<string, object> Load(out string error)
		{
			error = null;
			string setting = Environment.GetEnvironmentVariable(Setting);
			if (string.IsNullOrWhiteSpace(setting)) return null;
			try
			{
				string json = setting.TrimStart().StartsWith("{") ? setting : File.ReadAllText(setting);
				var user = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
				if (user == null || !user.ContainsKey("id")) { error = Setting + " holds no user with an \"id\"."; return null; }
				user["id"] = user["id"].ToString();
				return user;
			}
			catch (Exception ex)
			{
				error = Setting + " could not be read (" + ex.Message + ").";
				return null;
			}
		}

		public static List<string> GrantedPermissions(Dictionary<string, object> user, List<string> asked)
		{
			var granted = new List<string> { "public_profile" };
			object accepted;
			IEnumerable<string> acceptable = user.TryGetValue("permissions", out accepted) && accepted is List<object>
				? ((List<object>)accepted).Select(p => p.ToString())
				: asked;
			foreach (string p in asked)
				if (acceptable.Contains(p) && !granted.Contains(p)) granted.Add(p);
			return granted;
		}

		public static List<string> FriendIds()
		{
			string error;
			return Friends(Load(out error)).Select(f => f["id"].ToString()).ToList();
		}

		// Answers a Graph GET: "/{id|me}[?fields=a,b]" and "/me/friends[?fields=..&limit=n]", "/me/permissions".
		public static Dictionary<string, object> Answer(string query, out string error)
		{
			error = null;
			Dictionary<string, object> user = Load(out error);
			if (user == null) { error = error ?? "No Facebook test user is set."; return null; }

			string path = query;
			var parameters = new Dictionary<string, string>();
			int q = query.IndexOf('?');
			if (q >= 0)
			{
				path = query.Substring(0, q);
				foreach (string pair in query.Substring(q + 1).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
				{
					string[] kv = pair.Split(new[] { '=' }, 2);
					parameters[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : string.Empty;
				}
			}
			string[] segments = path.Trim('/').Split('/');
			string[] fields = parameters.ContainsKey("fields") ? parameters["fields"].Split(',') : null;
			string userId = (string)user["id"];
			string nodeId = segments[0] == "me" ? userId : segments[0];

			Dictionary<string, object> node = nodeId == userId ? user : Friends(user).FirstOrDefault(f => f["id"].ToString() == nodeId);
			if (node == null) { error = "(#803) Some of the aliases you requested do not exist: " + segments[0]; return null; }

			if (segments.Length == 1) return Pick(node, fields);

			if (nodeId != userId) { error = "(#100) Tried accessing nonexisting field (" + segments[1] + ")"; return null; }
			List<string> granted = AccessToken.CurrentAccessToken != null ? AccessToken.CurrentAccessToken.Permissions.ToList() : new List<string>();
			switch (segments[1])
			{
				case "friends":
				{
					if (!granted.Contains("user_friends")) { error = "(#100) Tried accessing nonexisting field (friends)"; return null; }
					List<Dictionary<string, object>> friends = Friends(user);
					int limit;
					IEnumerable<Dictionary<string, object>> page = parameters.ContainsKey("limit") && int.TryParse(parameters["limit"], out limit) ? friends.Take(limit) : friends;
					// The real friends edge also returns a paging object with cursors; here there
					// is none, and limit only cuts the list short.
					return new Dictionary<string, object>
					{
						{ "data", page.Select(f => (object)Pick(f, fields)).ToList() },
						{ "summary", new Dictionary<string, object> { { "total_count", (long)friends.Count } } },
					};
				}
				// The real /me/permissions also lists declined permissions with the status
				// "declined"; this stub only lists the granted ones.
				case "permissions":
					return new Dictionary<string, object>
					{
						{ "data", granted.Select(p => (object)new Dictionary<string, object> { { "permission", p }, { "status", "granted" } }).ToList() },
					};
				default:
					error = "(#100) Tried accessing nonexisting field (" + segments[1] + ")";
					return null;
			}
		}

		private static List<Dictionary<string, object>> Friends(Dictionary<string, object> user)
		{
			object friends;
			if (user == null || !user.TryGetValue("friends", out friends) || !(friends is List<object>)) return new List<Dictionary<string, object>>();
			return ((List<object>)friends).OfType<Dictionary<string, object>>().Where(f => f.ContainsKey("id")).ToList();
		}

		// The fields asked (the id always); all public fields when none are asked.
		private static Dictionary<string, object> Pick(Dictionary<string, object> node, string[] fields)
		{
			// The real Graph API answers a node read without fields with only a default set such
			// as id and name, not every stored field as here.
			var answer = new Dictionary<string, object>();
			foreach (KeyValuePair<string, object> pair in node)
			{
				if (s_PrivateKeys.Contains(pair.Key)) continue;
				if (fields == null || pair.Key == "id" || fields.Contains(pair.Key)) answer[pair.Key] = pair.Key == "id" ? pair.Value.ToString() : pair.Value;
			}
			return answer;
		}
	}
}
