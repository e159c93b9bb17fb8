// Stand-in for the game's REST server: the challenge routes (send to a random opponent or a friend, complete, results,
// rewards, forfeit, extend, hide/delete, retry, purchases, cancel) and the match stage, kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class GameServerHost
	{
		private void RegisterChallengeRoutes()
		{
			Route("GET", "/challenge", c =>
			{
				Player me = Me(c);
				JArray list = new JArray();
				foreach (Challenge ch in m_Challenges.Where(x => (x.SenderId == me.Account.Id && !x.HiddenBySender) || (x.ReceiverId == me.Account.Id && !x.HiddenByReceiver)))
					list.Add(Entry(ch, me));
				return new JObject { ["challengeList"] = list };
			});
			Route("GET", "/challenge/opponent", c =>
			{
				Player me = Me(c);
				long forced = QueryLong(c, "opponentId");
				Player opponent = forced > 0 && forced != me.Account.Id ? FindPlayer(forced) : null;
				if (opponent == null)
				{
					List<Account> others = m_Accounts.Where(a => a.Id != me.Account.Id).ToList();
					if (others.Count == 0) return Status("ChallengeReceiverCouldntBeFound");
					opponent = RollWeek(PlayerOf(others[m_Random.Next(others.Count)]));
				}
				return new JObject { ["playerId"] = opponent.Account.Id, ["firstname"] = opponent.FirstName, ["lastname"] = opponent.LastName, ["facebookId"] = opponent.Account.FacebookId, ["xp"] = opponent.Item("XP") };
			});
			Route("POST", "/challenge/random", c => SendChallenge(c, "Random", FindPlayer((long?)c.Body["opponentId"] ?? 0)));
			Route("POST", "/challenge/friend", c =>
			{
				long id;
				string fbId = (string)c.Body["receiverFacebookId"];
				Account a = !string.IsNullOrEmpty(fbId) ? m_Accounts.FirstOrDefault(x => x.FacebookId == fbId)
					: long.TryParse((string)c.Body["receiverUserId"], out id) ? m_Accounts.FirstOrDefault(x => x.Id == id) : null;
				return SendChallenge(c, "Friend", a == null ? null : FindPlayer(a.Id));
			});
			Route("POST", "/challenge/complete", c =>
			{
				Player me = Me(c);
				Challenge ch = FindChallenge(c);
				if (ch == null) return Status("ChallengeDoesntExistsAnymore");
				if (ch.ReceiverId != me.Account.Id) return Status("ChallengeUnauthorizedToModifyChallenge");
				if (ch.Completed) return Status("ChallengeAlreadyCompleted");
				if (ch.TimeoutDate < DateTime.UtcNow) return Status("ChallengeDoesntExistsAnymore");
				int score = (int?)c.Body["receiverScore"] ?? 0;
				CompleteChallenge(ch, score, c.Body["gameStats"] as JObject);
				return Rewards(me, score, ch.SenderScore);
			});
			Route("POST", "/challenge/forfeit", c =>
			{
				Player me = Me(c);
				Challenge ch = FindChallenge(c);
				if (ch == null) return Status("ChallengeDoesntExistsAnymore");
				if (ch.ReceiverId != me.Account.Id && ch.SenderId != me.Account.Id) return Status("ChallengeUnauthorizedToModifyChallenge");
				if (ch.Completed) return Status("ChallengeAlreadyCompleted");
				// The sender gives up the challenge sent: their score is dropped and there is nothing left for them to claim.
				if (ch.SenderId == me.Account.Id) { ch.SenderScore = 0; ch.SenderClaimedReward = true; }
				CompleteChallenge(ch, 0, null);
				return new JObject();
			});
			Route("POST", "/challenge/extend", c =>
			{
				Player me = Me(c);
				Challenge ch = FindChallenge(c);
				if (ch == null) return Status("ChallengeDoesntExistsAnymore");
				if (ch.ReceiverId != me.Account.Id) return Status("ChallengeUnauthorizedToModifyChallenge");
				if (ch.Completed) return Status("ChallengeAlreadyCompleted");
				ch.TimeoutDate = ch.TimeoutDate.AddMinutes(10);
				return new JObject();
			});
			Route("POST", "/challenge/reward", c =>
			{
				Player me = Me(c);
				Challenge ch = FindChallenge(c);
				if (ch == null) return Status("ChallengeDoesntExistsAnymore");
				if (ch.SenderId != me.Account.Id) return Status("ChallengeUnauthorizedToClaimReward");
				if (!ch.Completed) return Status("ChallengeNotCompleted");
				if (ch.SenderClaimedReward) return Status("ChallengeRewardAlreadyClaimed");
				ch.SenderClaimedReward = true;
				return Rewards(me, ch.SenderScore, ch.ReceiverScore.Value);
			});
			// The results of a match from the two scores sent: the experience and the ringos of the one asking.
			Route("POST", "/challenge/result/sender", c => Result(c, (int?)c.Body["senderScore"] ?? 0, (int?)c.Body["receiverScore"] ?? 0));
			Route("POST", "/challenge/result/receiver", c => Result(c, (int?)c.Body["receiverScore"] ?? 0, (int?)c.Body["senderScore"] ?? 0));
			Route("POST", "/challenge/hide", c => Hide(c, false));
			Route("POST", "/challenge/delete", c => Hide(c, true));
			// A receiver who lost pays to play again a received challenge, not completed yet, that this score loses (the
			// game counts a score of 0 lost; the house, not scored till it is played, loses to any score above it).
			Route("POST", "/challenge/retry", c =>
			{
				Player me = Me(c);
				int score = (int?)c.Body["receiverScore"] ?? 0;
				if (!m_Challenges.Any(x => x.ReceiverId == me.Account.Id && !x.Completed && (score == 0 || score < x.SenderScore))) return Status("ChallengeDoesntExistsAnymore");
				if (!Pay(me, (int)Template("RetryConfiguration")["cost"])) return Status("PurchaseIngameNotEnoughCoin");
				return new JObject();
			});
			Route("POST", "/challenge/purchase/random", c => PurchaseMatch(c, "Random", "randomMatchCost"));
			Route("POST", "/challenge/purchase/random/response", c => PurchaseMatch(c, "RandomResponse", "randomMatchResponseCost"));
			Route("POST", "/challenge/purchase/friend", c => PurchaseMatch(c, "Friend", "friendMatchCost"));
			Route("POST", "/challenge/purchase/friend/response", c => PurchaseMatch(c, "FriendResponse", "friendMatchResponseCost"));
			// The match paid for is given up: its price stays spent (the game neither adds it back nor reads the inventory again).
			Route("POST", "/challenge/cancel", c =>
			{
				Player me = Me(c);
				if (me.PaidMatch == null) return Status("ChallengeDoesntExistsAnymore");
				me.PaidMatch = null;
				return new JObject();
			});
			// The stage of the match settings grows with the matches the player sent.
			Route("GET", "/match/stage", c =>
			{
				Player me = Me(c);
				JObject config = Template("DynamicMatchSettingConfig");
				int stages = ((JArray)config["stages"]).Count, increment = Math.Max(1, (int)config["matchSentIncrement"]);
				return new JObject { ["stage"] = Math.Min(stages - 1, me.TotalMatchSent / increment) };
			});
		}

		private static long QueryLong(Call aCall, string aName)
		{
			string text;
			long value;
			return aCall.Query.TryGetValue(aName, out text) && long.TryParse(text, out value) ? value : 0;
		}

		private Challenge FindChallenge(Call aCall)
		{
			int id = (int?)aCall.Body["challengeId"] ?? 0;
			return m_Challenges.FirstOrDefault(x => x.Id == id);
		}

		private JObject SendChallenge(Call aCall, string aType, Player aReceiver)
		{
			Player me = Me(aCall);
			if (aReceiver == null) return Status("ChallengeReceiverCouldntBeFound");
			if (aReceiver == me) return Status(aType == "Friend" ? "ChallengeCannotChallengeYourself" : "ChallengeCannotSendAChallengeToYourself");
			Challenge ch = new Challenge
			{
				Id = m_Challenges.Count + 1, Type = aType, SenderId = me.Account.Id, ReceiverId = aReceiver.Account.Id,
				SenderScore = (int?)aCall.Body["senderScore"] ?? 0, Seed = (int?)aCall.Body["seed"] ?? 0,
				TimeoutDate = DateTime.UtcNow + ChallengeLifetime, CompletionDate = DateTime.MinValue,
			};
			m_Challenges.Add(ch);
			me.PaidMatch = null;
			me.TotalMatchSent++;
			aReceiver.TotalMatchReceived++;
			RecordScore(me, ch.SenderScore, aCall.Body["gameStats"] as JObject);
			// A computer-held opponent plays the same seed at once, a little better or worse (the house as the game counts it).
			if (aReceiver.IsBot) CompleteChallenge(ch, aReceiver.Account == m_House ? HouseScore(ch.SenderScore) : (int)(ch.SenderScore * (0.7 + new Random(ch.Seed).NextDouble() * 0.6)), null);
			return new JObject();
		}

		// The receiver's score ends the challenge: wins and losses, best scores, the receiver's played stats.
		private void CompleteChallenge(Challenge aChallenge, int aReceiverScore, JObject aStats)
		{
			Player sender = FindPlayer(aChallenge.SenderId), receiver = FindPlayer(aChallenge.ReceiverId);
			aChallenge.ReceiverScore = aReceiverScore;
			aChallenge.CompletionDate = DateTime.UtcNow;
			aChallenge.TimeoutDate = DateTime.MinValue;
			receiver.PaidMatch = null;
			// The house scores as the game counts it, and wins a match its opponent scored 0 in (the game counts it lost).
			if (sender.Account == m_House) aChallenge.SenderScore = HouseScore(aReceiverScore);
			bool senderWon = aChallenge.SenderScore > aReceiverScore || (sender.Account == m_House && aReceiverScore == 0);
			Player winner = senderWon ? sender : receiver, loser = senderWon ? receiver : sender;
			winner.GamesWon++; winner.WeeklyGamesWon++;
			loser.GamesLost++;
			sender.WeeklyGamesPlayed++; receiver.WeeklyGamesPlayed++;
			RecordScore(receiver, aReceiverScore, aStats);
		}

		private static void RecordScore(Player aPlayer, int aScore, JObject aStats)
		{
			aPlayer.WeeklyHighScore = Math.Max(aPlayer.WeeklyHighScore, aScore);
			aPlayer.AllTimeHighScore = Math.Max(aPlayer.AllTimeHighScore, aScore);
			if (aStats == null) return;
			foreach (KeyValuePair<string, JToken> stat in aStats)
				aPlayer.WeeklyStats[stat.Key] = (aPlayer.WeeklyStats.TryGetValue(stat.Key, out int n) ? n : 0) + (int)stat.Value;
		}

		// Experience by the end-game rewards; ringos by ChallengeConfig's payouts for the winner's score.
		private int ExperienceFor(int aScore, int aOtherScore)
		{
			JObject config = Template("EndGameRewardConfig");
			return (int)config[aScore > aOtherScore ? "winningXP" : "losingXP"];
		}

		private int RingosFor(int aScore, int aOtherScore)
		{
			if (aScore <= aOtherScore) return 0;
			JObject payouts = (JObject)Template("ChallengeConfig")["payouts"];
			JToken bracket = payouts["basePayouts"].FirstOrDefault(b => aScore >= (int)b["lower"] && aScore <= (int)b["upper"]);
			int ringos = bracket == null ? 0 : (int)bracket["ringoAmount"];
			if (aScore >= (int)payouts["minScoreToScale"])
				ringos += (aScore - (int)payouts["minScoreToScale"]) / (int)payouts["scoreIncrementThreshold"] * (int)payouts["ringosPerIncrement"];
			return Math.Min(ringos, (int)payouts["maxRingoPayout"]);
		}

		// Gives a player the experience and ringos of a finished match: itemsList and levelupRewards.
		private JObject Rewards(Player aPlayer, int aScore, int aOtherScore)
		{
			JArray levelUps = GainExperience(aPlayer, ExperienceFor(aScore, aOtherScore));
			JArray items = new JArray { Item("XP", ExperienceFor(aScore, aOtherScore)) };
			int ringos = RingosFor(aScore, aOtherScore);
			if (ringos > 0) items.Add(Grant(aPlayer, new[] { new KeyValuePair<string, int>("RINGO", ringos) })[0]);
			return new JObject { ["itemsList"] = items, ["levelupRewards"] = levelUps };
		}

		private JObject Result(Call aCall, int aScore, int aOtherScore)
		{
			Me(aCall);
			return new JObject { ["gainedXP"] = ExperienceFor(aScore, aOtherScore), ["ringosWon"] = RingosFor(aScore, aOtherScore) };
		}

		// The receiver hides a challenge (one not played yet is given up, as its forfeit does); the sender deletes a
		// finished one once its reward is claimed.
		private JObject Hide(Call aCall, bool aIsSender)
		{
			Player me = Me(aCall);
			Challenge ch = FindChallenge(aCall);
			if (ch == null) return Status("ChallengeDoesntExistsAnymore");
			if ((aIsSender ? ch.SenderId : ch.ReceiverId) != me.Account.Id) return Status("ChallengeUnauthorizedToModifyChallenge");
			if (!aIsSender && !ch.Completed) CompleteChallenge(ch, 0, null);
			if (!ch.Completed) return Status("ChallengeNotCompleted");
			if (aIsSender && !ch.SenderClaimedReward) return Status("ChallengeRewardNotClaimed");
			if (aIsSender) ch.HiddenBySender = true; else ch.HiddenByReceiver = true;
			return new JObject();
		}

		private JObject PurchaseMatch(Call aCall, string aMatch, string aCostName)
		{
			Player me = Me(aCall);
			if (!Pay(me, (int)Template("ChallengeConfig")[aCostName])) return Status("PurchaseIngameNotEnoughCoin");
			me.PaidMatch = aMatch;
			return new JObject();
		}

		// A challenge as the one asking sees it (xp: the opponent's experience).
		private JObject Entry(Challenge aChallenge, Player aViewer)
		{
			Player sender = FindPlayer(aChallenge.SenderId), receiver = FindPlayer(aChallenge.ReceiverId);
			Player opponent = aViewer == sender ? receiver : sender;
			return new JObject
			{
				["challengeId"] = aChallenge.Id, ["challengeType"] = aChallenge.Type,
				["senderFirstName"] = sender.FirstName, ["senderLastName"] = sender.LastName, ["senderFacebookId"] = sender.Account.FacebookId, ["senderId"] = sender.Account.Id,
				["receiverFirstName"] = receiver.FirstName, ["receiverLastName"] = receiver.LastName, ["receiverFacebookId"] = receiver.Account.FacebookId, ["receiverId"] = receiver.Account.Id,
				["timeoutDate"] = Date(aChallenge.TimeoutDate), ["completionDate"] = Date(aChallenge.CompletionDate),
				["senderScore"] = aChallenge.SenderScore, ["receiverScore"] = aChallenge.ReceiverScore ?? 0,
				["senderClaimedReward"] = aChallenge.SenderClaimedReward, ["seed"] = aChallenge.Seed, ["xp"] = opponent.Item("XP"),
			};
		}

		protected static string Date(DateTime aDate)
		{
			return DateTime.SpecifyKind(aDate, DateTimeKind.Utc).ToString("o", System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
