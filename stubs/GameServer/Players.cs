// Stand-in for the game's REST server: what it keeps about each player (profile, inventory, friends, challenges) and
// the game data it reads from the templates the game ships (Resources/Templates).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public class Player
	{
		public Account Account;
		public readonly Dictionary<string, int> Items = new Dictionary<string, int>();
		public int GamesWon, GamesLost, TotalMatchSent, TotalMatchReceived;
		public int WeeklyHighScore, LastWeekHighScore, AllTimeHighScore, Week;
		public DateTime LastDailyFreeRespinDate = DateTime.MinValue;
		public DateTime LastDailyRewardClaim = DateTime.MinValue;
		public bool IsTutorialCompleted, HasPurchasedIAP, IsBot;
		public int AdViews; public DateTime AdViewsDay;
		public string PaidMatch;			// challenge purchase paid and not yet played
		public int LastWeekRewardClaimedWeek = -1;
		public readonly HashSet<long> Follows = new HashSet<long>();
		public readonly List<string> Invited = new List<string>();
		public readonly List<string> Rewarded = new List<string>();
		public readonly HashSet<string> ClaimedCampaigns = new HashSet<string>();
		public readonly Dictionary<string, int> WeeklyStats = new Dictionary<string, int>();
		public int WeeklyGamesPlayed, WeeklyGamesWon;
		public JObject LastWeekResults;		// last week's figures, handed on once in the profile
		public bool IncentiveLoginRewarded, NeedsPasswordReset;
		public DateTime LastSeen = DateTime.UtcNow;

		public int Item(string aName) { int q; return Items.TryGetValue(aName, out q) ? q : 0; }
		public string FirstName { get { string n = Account.Name ?? Account.Email ?? ("Player " + Account.Id); return n.Split(' ')[0].Split('@')[0]; } }
		public string LastName { get { string n = Account.Name ?? ""; int i = n.IndexOf(' '); return i < 0 ? "" : n.Substring(i + 1); } }
	}

	public class Challenge
	{
		public int Id;
		public string Type;			// EChallengeType name: Random or Friend
		public long SenderId, ReceiverId;
		public int SenderScore, Seed;
		public int? ReceiverScore;
		public DateTime TimeoutDate, CompletionDate;
		public bool SenderClaimedReward, HiddenBySender, HiddenByReceiver;
		public bool Completed { get { return ReceiverScore.HasValue; } }
	}

	public partial class GameServerHost
	{
		// The power-ups and currencies by EItemTemplateId order (templates name items by number or by name).
		private static readonly string[] ItemNames = { "XP", "RINGO", "SLINGO_VISION", "CHERUBS_ARROWS", "DEVILS_LUCK", "INSTANT_SLINGO", "LEVEL" };
		private static readonly string[] PowerUps = { "SLINGO_VISION", "CHERUBS_ARROWS", "DEVILS_LUCK", "INSTANT_SLINGO" };
		public static readonly TimeSpan ChallengeLifetime = TimeSpan.FromHours(24);

		protected readonly Dictionary<long, Player> m_Players = new Dictionary<long, Player>();
		protected readonly List<Challenge> m_Challenges = new List<Challenge>();
		// Campaigns a Swrve deep link may name: id -> (expiry, items granted); set by the player or tests.
		public readonly Dictionary<string, KeyValuePair<DateTime, Dictionary<string, int>>> Campaigns = new Dictionary<string, KeyValuePair<DateTime, Dictionary<string, int>>>();
		private readonly Random m_Random = new Random(7);

		// The campaigns of the SERVER_CAMPAIGNS setting (a JSON file): {"7": {"expires": "2099-01-01", "items": {"RINGO": 250}}}.
		private void AddCampaigns(string aFile)
		{
			if (string.IsNullOrEmpty(aFile)) return;
			foreach (KeyValuePair<string, JToken> campaign in JObject.Parse(System.IO.File.ReadAllText(aFile)))
				Campaigns[campaign.Key] = new KeyValuePair<DateTime, Dictionary<string, int>>((DateTime)campaign.Value["expires"], campaign.Value["items"].ToObject<Dictionary<string, int>>());
		}

		protected Player PlayerOf(Account aAccount)
		{
			Player p;
			if (m_Players.TryGetValue(aAccount.Id, out p)) return p;
			p = new Player { Account = aAccount, Week = WeekNumber(DateTime.UtcNow) };
			foreach (JToken item in Template("StartingInventoryConfig")["items"]) Credit(p, ItemName(item["id"]), (int)item["amount"]);
			if (!p.Items.ContainsKey("XP")) p.Items["XP"] = 0;
			m_Players[aAccount.Id] = p;
			p.IsBot = aAccount == m_House;
			// A newcomer finds a first challenge from the house player (id 0) waiting; the house scores once it is played.
			if (!p.IsBot)
			{
				m_Challenges.Add(new Challenge
				{
					Id = m_Challenges.Count + 1, Type = "Random", SenderId = m_House.Id, ReceiverId = aAccount.Id, Seed = m_Random.Next(1, int.MaxValue),
					TimeoutDate = DateTime.UtcNow + ChallengeLifetime, CompletionDate = DateTime.MinValue,
				});
				p.TotalMatchReceived++;
			}
			return p;
		}

		protected Player Me(Call aCall)
		{
			Player me = RollWeek(PlayerOf(Authorized(aCall)));
			me.LastSeen = DateTime.UtcNow;
			return me;
		}

		// The house player (id 0): the game's computer opponent, who answers at once.
		protected readonly Account m_House = new Account { Id = 0, Name = "House" };

		// The house's score as the game counts it (MatchResultModel): nine tenths of its opponent's.
		protected static int HouseScore(int aOtherScore) { return aOtherScore > 0 ? Convert.ToInt32(aOtherScore * 0.9) : 0; }

		protected Player FindPlayer(long aId)
		{
			Account a = aId == m_House.Id ? m_House : m_Accounts.FirstOrDefault(x => x.Id == aId);
			return a == null ? null : RollWeek(PlayerOf(a));
		}

		// Computer-held players a random challenge can meet when no one else is there; they answer at once.
		public void AddBots(params string[] aNames)
		{
			foreach (string name in aNames)
			{
				Account a = new Account { Id = m_Accounts.Count + 1, Name = name };
				m_Accounts.Add(a);
				m_Players[a.Id] = new Player { Account = a, IsBot = true, Week = WeekNumber(DateTime.UtcNow) };
			}
		}

		protected JObject Template(string aName) { return ReadTemplateFile(aName + ".json"); }

		protected static string ItemName(JToken aItem)
		{
			return aItem.Type == JTokenType.Integer ? ItemNames[(int)aItem] : (string)aItem;
		}

		protected static void Credit(Player aPlayer, string aItem, int aQuantity)
		{
			aPlayer.Items[aItem] = aPlayer.Item(aItem) + aQuantity;
		}

		protected static JObject Item(string aName, int aQuantity) { return new JObject { ["itemTemplateId"] = aName, ["quantity"] = aQuantity }; }

		// Gives the items and answers them as an itemsList.
		protected static JArray Grant(Player aPlayer, IEnumerable<KeyValuePair<string, int>> aItems)
		{
			JArray list = new JArray();
			foreach (KeyValuePair<string, int> item in aItems)
			{
				Credit(aPlayer, item.Key, item.Value);
				list.Add(Item(item.Key, item.Value));
			}
			return list;
		}

		protected static bool Pay(Player aPlayer, int aCost)
		{
			if (aPlayer.Item("RINGO") < aCost) return false;
			aPlayer.Items["RINGO"] = aPlayer.Item("RINGO") - aCost;
			return true;
		}

		// The level of an amount of experience, as the game's ExperienceTable counts it from LevelConfig.
		protected int LevelOf(int aExperience)
		{
			JObject config = Template("LevelConfig");
			int step = (int)config["stepPerLevel"], maxLevel = (int)config["maxLevel"];
			int level = 1, required = step;
			for (int i = 0; i < maxLevel - 1; i++)
			{
				required = i == 0 ? step : required + step * i;
				if (aExperience < required) break;
				level++;
			}
			return level;
		}

		// Adds experience; answers the level-up rewards of each level reached (given too).
		protected JArray GainExperience(Player aPlayer, int aExperience)
		{
			int before = LevelOf(aPlayer.Item("XP"));
			Credit(aPlayer, "XP", aExperience);
			int after = LevelOf(aPlayer.Item("XP"));
			JArray rewards = new JArray();
			foreach (JToken levelUp in Template("LevelConfig")["levelupRewards"])
			{
				int level = (int)levelUp["level"];
				if (level <= before || level > after) continue;
				foreach (JObject item in Grant(aPlayer, levelUp["rewards"].Select(r => new KeyValuePair<string, int>(ItemName(r["id"]), (int)r["amount"])))) rewards.Add(item);
			}
			return rewards;
		}

		protected static int WeekNumber(DateTime aDate)
		{
			return (int)((aDate.Date - new DateTime(2000, 1, 3)).TotalDays / 7);		// weeks start on Monday
		}

		protected static DateTime NextWeekStart(DateTime aDate)
		{
			return new DateTime(2000, 1, 3, 0, 0, 0, DateTimeKind.Utc).AddDays(7 * (WeekNumber(aDate) + 1));
		}

		// A new week: this week's best becomes last week's, and the figures of a week played are kept for the player.
		protected Player RollWeek(Player aPlayer)
		{
			int week = WeekNumber(DateTime.UtcNow), played = aPlayer.Week;
			if (played == week) return aPlayer;
			aPlayer.Week = week;
			aPlayer.LastWeekResults = played == week - 1 && aPlayer.WeeklyGamesPlayed > 0 ? WeeklyResults(aPlayer) : null;
			aPlayer.LastWeekHighScore = played == week - 1 ? aPlayer.WeeklyHighScore : 0;
			aPlayer.WeeklyHighScore = 0;
			aPlayer.WeeklyGamesPlayed = aPlayer.WeeklyGamesWon = 0;
			aPlayer.WeeklyStats.Clear();
			return aPlayer;
		}
	}
}
