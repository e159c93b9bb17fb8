// Stand-in for the game's REST server: leaderboards built from the scores sent (weekly, friends, last week, reward),
// friends (followed players and Facebook friends), incentive invites, and the account routes beyond sign-in
// (password set/reset, Facebook merge, incentivized Facebook login).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class GameServerHost
	{
		// Temporary passwords, the same from one run to the next (as the players' challenge seeds are).
		private readonly Random m_PasswordRandom = new Random(11);
		// Every player here plays from one place, the loopback address, which names no country or region (the game
		// shows them as unknown).
		public string Country = "";
		public string Region = "";

		private void RegisterSocialRoutes()
		{
			Route("GET", "/leaderboard/weekly", c =>
			{
				Me(c);
				List<Player> world = Ranked(p => p.WeeklyHighScore);
				JArray entries = new JArray(world.Take(100).Select((p, i) => LeaderboardEntry(p, i, p.WeeklyHighScore)));
				return new JObject
				{
					["worldEntries"] = entries, ["countryEntries"] = entries.DeepClone(), ["regionEntries"] = entries.DeepClone(),
					["countryName"] = Country, ["regionName"] = Region, ["nextResetDate"] = Date(NextWeekStart(DateTime.UtcNow)),
					["worldTotal"] = world.Count, ["countryTotal"] = world.Count, ["regionTotal"] = world.Count,
				};
			});
			Route("POST", "/leaderboard/friends", c => FriendsLeaderboard(c, p => p.WeeklyHighScore));
			Route("POST", "/leaderboard/friends/lastweek", c => FriendsLeaderboard(c, p => p.LastWeekHighScore));
			// Last week's rank in the world gives LeaderboardConfig's tier reward, once a week.
			Route("POST", "/leaderboard/reward", c =>
			{
				Player me = Me(c);
				int rank = Ranked(p => p.LastWeekHighScore).IndexOf(me) + 1;
				if (me.LastWeekRewardClaimedWeek == me.Week || TierReward(rank) == 0) return new JObject { ["itemsList"] = new JArray() };
				me.LastWeekRewardClaimedWeek = me.Week;
				return new JObject { ["itemsList"] = Grant(me, new[] { new KeyValuePair<string, int>("RINGO", TierReward(rank)) }) };
			});

			Route("POST", "/friends", c =>
			{
				Player me = Me(c);
				IEnumerable<string> facebookIds = (c.Body["friendsList"] as JArray ?? new JArray()).Select(x => (string)x);
				return new JObject { ["friends"] = FriendList(me, facebookIds) };
			});
			Route("POST", "/friends/add", c =>
			{
				Player me = Me(c);
				long id;
				Player friend = long.TryParse((string)c.Body["playerId"], out id) ? FindPlayer(id) : null;
				if (friend == null) throw new HttpError(404, "No player " + c.Body["playerId"]);
				me.Follows.Add(id);
				return new JObject();
			});
			Route("POST", "/friends/remove", c =>
			{
				Player me = Me(c);
				long id;
				if (long.TryParse((string)c.Body["playerId"], out id)) me.Follows.Remove(id);
				return new JObject { ["friends"] = FriendList(me, Enumerable.Empty<string>()) };
			});
			Route("POST", "/friends/incentive/invite", c =>
			{
				Player me = Me(c);
				List<string> ids = (c.Body["facebookIds"] as JArray ?? new JArray()).Select(x => (string)x).Where(x => !string.IsNullOrEmpty(x)).ToList();
				if (ids.Count == 0) return Status("IncentiveInvitationEmpty");
				if (me.Invited.Union(ids).Count() > 50) return Status("IncentiveInvitationOverMaxNum");
				me.Invited.AddRange(ids.Except(me.Invited).ToList());
				return new JObject();
			});
			// Invited: the ids invited; accepted: those who signed in with Facebook since; rewarded: those marked.
			Route("GET", "/friends/incentive/invited", c =>
			{
				Player me = Me(c);
				return new JObject
				{
					["invited"] = new JArray(me.Invited), ["rewarded"] = new JArray(me.Rewarded),
					["accepted"] = new JArray(me.Invited.Where(id => m_Accounts.Any(a => a.FacebookId == id))),
				};
			});
			Route("POST", "/friends/incentive/rewarded", c =>
			{
				Player me = Me(c);
				foreach (string id in (c.Body["facebookIds"] as JArray ?? new JArray()).Select(x => (string)x))
					if (!me.Rewarded.Contains(id)) me.Rewarded.Add(id);
				return new JObject();
			});
			Route("POST", "/friends/incentive/rewarded/remove", c =>
			{
				Player me = Me(c);
				foreach (string id in (c.Body["facebookIds"] as JArray ?? new JArray()).Select(x => (string)x))
				{
					me.Rewarded.Remove(id);
					me.Invited.Remove(id);
				}
				return new JObject();
			});

			// The signed-in player's new password.
			Route("POST", "/auth/password", c =>
			{
				if (c.User == null || c.User.Email == null) return Status("AuthEmailDoesntExist");
				c.User.Password = (string)c.Body["password"];
				PlayerOf(c.User).NeedsPasswordReset = false;
				return new JObject();
			});
			// The password is reset to a temporary one, mailed to the account (here: written to the log); the account
			// must set a new one (its status and its sign-out say so until then).
			Route("POST", "/auth/password/reset", c =>
			{
				Account a = m_Accounts.FirstOrDefault(x => x.Email != null && x.Email == (string)c.Body["email"]);
				if (a == null) return Status("ResetPasswordFailed");
				a.Password = m_PasswordRandom.Next(10000000, 100000000).ToString("x");
				Console.Out.WriteLine("GameServer: mail to " + a.Email + ": your temporary password is " + a.Password);
				PlayerOf(a).NeedsPasswordReset = true;
				return new JObject();
			});
			Route("POST", "/auth/merge/validate", c =>
			{
				Account me = Authorized(c);
				Account facebook = m_Accounts.FirstOrDefault(x => x != me && x.FacebookId != null && x.FacebookId == (string)c.Body["token"]);
				// Nothing in the way: MergeSameEmail, the answer on which the client merges at once (it asks first on
				// MergeDifferentEmail, and gives up on MergeProfileNotBlank).
				int status = MergeStatus(me, facebook);
				return new JObject { ["currentEmail"] = me.Email, ["facebookEmail"] = facebook == null ? null : facebook.Email, ["mergeStatus"] = status == 0 ? (int)MergeCode.MergeSameEmail : status };
			});
			// The Facebook identity joins the signed-in account.
			Route("POST", "/auth/merge", c =>
			{
				Account me = Authorized(c);
				string token = (string)c.Body["token"];
				if (string.IsNullOrEmpty(token)) return Status("AuthFacebookFailedToRetrieveInfo");
				Account facebook = m_Accounts.FirstOrDefault(x => x != me && x.FacebookId == token);
				int status = MergeStatus(me, facebook);
				if (status != 0) return new JObject { ["statusCode"] = Enum.GetName(typeof(MergeCode), status) };
				if (facebook != null) facebook.FacebookId = null;
				me.FacebookId = token;
				return new JObject();
			});
			// Facebook sign-in that gives IncentiveInviteConfig's fbMergeRewards the first time.
			Route("POST", "/auth/incentive", c =>
			{
				JObject signIn = m_Routes["POST /auth/facebook"](c);
				if (signIn["token"] == null) return signIn;
				Player me = PlayerOf(m_Sessions[(string)signIn["token"]]);
				if (!me.IncentiveLoginRewarded)
				{
					me.IncentiveLoginRewarded = true;
					Grant(me, Template("IncentiveInviteConfig")["fbMergeRewards"].Select(r => new KeyValuePair<string, int>(ItemName(r["item"]), (int)r["quantity"])));
				}
				return signIn;
			});
		}

		private enum MergeCode { MergeSameEmail = 8000, MergeDifferentEmail = 8001, MergeProfileNotBlank = 8002 }

		// 0 when the Facebook identity is free; otherwise why the two accounts cannot simply be joined.
		private int MergeStatus(Account aMe, Account aFacebook)
		{
			if (aFacebook == null) return 0;
			if (aFacebook.Email != null && aFacebook.Email == aMe.Email) return (int)MergeCode.MergeSameEmail;
			if (aFacebook.Email != null) return (int)MergeCode.MergeDifferentEmail;
			Player p = PlayerOf(aFacebook);
			return p.TotalMatchSent + p.TotalMatchReceived > 0 ? (int)MergeCode.MergeProfileNotBlank : 0;
		}

		// The week ends for every player: at their next call this week's scores become last week's.
		public void EndWeek()
		{
			foreach (Player p in m_Players.Values) p.Week--;
		}

		// The players who played this week (or last), best first.
		private List<Player> Ranked(Func<Player, int> aScore)
		{
			return m_Accounts.Select(a => RollWeek(PlayerOf(a))).Where(p => aScore(p) > 0).OrderByDescending(aScore).ThenBy(p => p.Account.Id).ToList();
		}

		// The game counts ranks from 0 (it shows rank + 1).
		private static JObject LeaderboardEntry(Player aPlayer, int aRank, int aScore)
		{
			return new JObject
			{
				["userId"] = aPlayer.Account.Id, ["facebookId"] = aPlayer.Account.FacebookId, ["firstName"] = aPlayer.FirstName, ["lastName"] = aPlayer.LastName,
				["experience"] = aPlayer.Item("XP"), ["score"] = aScore, ["rank"] = aRank,
			};
		}

		private int Tier(int aRank)
		{
			JObject config = Template("LeaderboardConfig");
			for (int tier = 1; tier <= 4; tier++)
			{
				// The template's "upper" bound is the best rank of the tier, its "lower" bound the worst.
				if (aRank >= (int)config["tier" + tier + "UpperBound"] && aRank <= (int)config["tier" + tier + "LowerBound"]) return tier;
			}
			return 0;
		}

		private int TierReward(int aRank)
		{
			int tier = Tier(aRank);
			return tier == 0 ? 0 : (int)Template("LeaderboardConfig")["tier" + tier + "RingoReward"];
		}

		// Followed players and the players of the Facebook ids given (the player's own too: the friends board asks for it).
		private IEnumerable<Player> Friends(Player aPlayer, IEnumerable<string> aFacebookIds = null)
		{
			HashSet<string> facebookIds = new HashSet<string>(aFacebookIds ?? Enumerable.Empty<string>());
			return m_Accounts.Where(a => (a != aPlayer.Account && aPlayer.Follows.Contains(a.Id)) || (a.FacebookId != null && facebookIds.Contains(a.FacebookId)))
				.Select(a => RollWeek(PlayerOf(a)));
		}

		private JArray FriendList(Player aPlayer, IEnumerable<string> aFacebookIds)
		{
			HashSet<string> facebookIds = new HashSet<string>(aFacebookIds);
			return new JArray(Friends(aPlayer, facebookIds).Select(p => new JObject
			{
				["userId"] = p.Account.Id, ["facebookId"] = p.Account.FacebookId, ["xp"] = p.Item("XP"), ["lastAuth"] = Date(p.LastSeen),
				["isFacebookFriend"] = p.Account.FacebookId != null && facebookIds.Contains(p.Account.FacebookId),
				["email"] = p.Account.Email, ["firstName"] = p.FirstName, ["lastName"] = p.LastName,
			}));
		}

		// The scores of the Facebook ids given (the player's own among them), best first.
		private JObject FriendsLeaderboard(Call aCall, Func<Player, int> aScore)
		{
			Me(aCall);
			HashSet<string> ids = new HashSet<string>((aCall.Body["friendsList"] as JArray ?? new JArray()).Select(x => (string)x));
			List<Player> players = m_Accounts.Where(a => a.FacebookId != null && ids.Contains(a.FacebookId)).Select(a => RollWeek(PlayerOf(a))).OrderByDescending(aScore).ToList();
			return new JObject { ["scores"] = new JArray(players.Select((p, i) => new JObject { ["facebookId"] = p.Account.FacebookId, ["score"] = aScore(p), ["Rank"] = i + 1 })) };
		}
	}
}
