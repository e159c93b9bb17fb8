// Stand-in for the game's REST server: the profile (daily reward, tutorial), inventory (power-ups consumed),
// purchases (in-game bundles with ringos; store receipts refused), respin, campaign claims and rewarded videos.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class GameServerHost
	{
		private void RegisterProfileRoutes()
		{
			Route("GET", "/profile", c =>
			{
				Player me = Me(c);
				List<Player> world = Ranked(p => p.WeeklyHighScore), lastWeek = Ranked(p => p.LastWeekHighScore);
				int rank = world.IndexOf(me) + 1, lastRank = lastWeek.IndexOf(me) + 1;
				JObject profile = new JObject
				{
					["gamesWon"] = me.GamesWon, ["gamesLost"] = me.GamesLost,
					["weeklyHighScore"] = me.WeeklyHighScore, ["lastWeekHighScore"] = me.LastWeekHighScore, ["allTimeHighScore"] = me.AllTimeHighScore,
					["lastDailyFreeRespinDate"] = Date(me.LastDailyFreeRespinDate), ["totalMatchSent"] = me.TotalMatchSent, ["totalMatchReceived"] = me.TotalMatchReceived,
					["atLeastOneIAP"] = me.HasPurchasedIAP, ["lastDailyRewardClaim"] = Date(me.LastDailyRewardClaim), ["isTutorialCompleted"] = me.IsTutorialCompleted,
					["FriendsRanking"] = Friends(me).Where(p => p.WeeklyHighScore > me.WeeklyHighScore).Count() + 1,
					["countryName"] = Country, ["lastWeekCountryName"] = Country, ["regionName"] = Region, ["lastWeekRegionName"] = Region,
					["countryTotal"] = world.Count, ["regionTotal"] = world.Count, ["worldTotal"] = world.Count,
					["lastWeekCountryTotal"] = lastWeek.Count, ["lastWeekRegionTotal"] = lastWeek.Count, ["lastWeekWorldTotal"] = lastWeek.Count,
					["leaderboardTier"] = Tier(lastRank), ["leaderboardRingoReward"] = TierReward(lastRank),
					["dailyAdRewardViews"] = me.AdViewsDay == DateTime.UtcNow.Date ? me.AdViews : 0,
				};
				// Last week's figures, once, at the first call after the week the player played ended.
				if (me.LastWeekResults != null)
				{
					me.LastWeekResults["highScoreRanking"] = lastRank;
					profile["weeklyResults"] = me.LastWeekResults;
					me.LastWeekResults = null;
				}
				foreach (string scope in new[] { "country", "region", "world" })
				{
					// In this stub, country, region and world all use the same worldwide list for
					// ranks and totals, so the three scopes always agree; a server that ranks
					// players by country and region would not promise that.
					profile[scope + "Ranking"] = rank > 0 ? (JToken)(rank - 1) : JValue.CreateNull();
					profile["lastWeek" + char.ToUpper(scope[0]) + scope.Substring(1) + "Ranking"] = lastRank > 0 ? (JToken)(lastRank - 1) : JValue.CreateNull();
				}
				// Last week's winner, whom the last week's reward popup names.
				if (lastWeek.Count > 0) profile["firstPlayer"] = LeaderboardEntry(lastWeek[0], 0, lastWeek[0].LastWeekHighScore);
				return profile;
			});
			// Once per period of DailyRewardConfig's reset hours: one item drawn by the weights of the player's level.
			Route("POST", "/profile/dailyreward", c =>
			{
				Player me = Me(c);
				JObject config = Template("DailyRewardConfig");
				DateTime now = DateTime.UtcNow;
				DateTime cutoff = config["resetHoursList"].Select(h => (int)h).Where(h => h >= 0 && h < 24)
					.Select(h => now.Date.AddHours(h) > now ? now.Date.AddDays(-1).AddHours(h) : now.Date.AddHours(h)).DefaultIfEmpty(now).Max();
				if (me.LastDailyRewardClaim >= cutoff) return Status("RewardsDailyAlreadyRedeemedToday");
				int level = LevelOf(me.Item("XP"));
				JToken awards = config["dailyAwards"].FirstOrDefault(a => level >= (int)a["lower"] && level <= (int)a["upper"]) ?? config["dailyAwards"].Last();
				List<KeyValuePair<string, int>> weights = ((JObject)awards["weights"]).Properties().Select(p => new KeyValuePair<string, int>(p.Name, (int)p.Value)).ToList();
				int draw = m_Random.Next(weights.Sum(w => w.Value));
				string item = weights.First(w => (draw -= w.Value) < 0).Key;
				me.LastDailyRewardClaim = now;
				return new JObject { ["itemsList"] = Grant(me, new[] { new KeyValuePair<string, int>(item, item == "RINGO" ? 100 * level : 1) }) };
			});
			Route("POST", "/profile/tutorial/complete", c => { Me(c).IsTutorialCompleted = true; return new JObject(); });
			Route("POST", "/profile/tutorial/reset", c => { Me(c).IsTutorialCompleted = false; return new JObject(); });

			Route("GET", "/inventory", c =>
			{
				Player me = Me(c);
				return new JObject { ["itemsList"] = new JArray(me.Items.Select(i => Item(i.Key, i.Value))) };
			});
			Route("POST", "/inventory/consume", c =>
			{
				Player me = Me(c);
				JArray items = c.Body["powerupId"] as JArray ?? new JArray();
				foreach (JToken item in items)
				{
					string name = ItemName(item["itemTemplateId"]);
					if (!PowerUps.Contains(name)) return Status("ItemNotAPowerUp");
					if (me.Item(name) < (int)item["quantity"]) return Status("NoPowerUpLeft");
				}
				foreach (JToken item in items) Credit(me, ItemName(item["itemTemplateId"]), -(int)item["quantity"]);
				return new JObject();
			});

			Route("POST", "/purchase/ingame", c =>
			{
				Player me = Me(c);
				int id = (int?)c.Body["bundleId"] ?? 0;
				JToken bundle = Template("ShopBundleConfig")["bundles"].FirstOrDefault(b => (int)b["id"] == id);
				if (bundle == null) return Status("PurchaseInvalidProductId");
				if (!Pay(me, (int)bundle["cost"])) return Status("PurchaseIngameNotEnoughCoin");
				return new JObject
				{
					["itemsList"] = Grant(me, bundle["items"].Select(i => new KeyValuePair<string, int>(ItemName(i["id"]), (int)i["amount"]))),
					["cost"] = Item("RINGO", (int)bundle["cost"]),
				};
			});
			// Store purchases: no receipt is valid here, nothing is granted.
			Route("POST", "/purchase/android", c => { Me(c); return Status("PurchaseInvalidProductId"); });
			Route("POST", "/purchase/ios", c =>
			{
				Me(c);
				// Any receipt that is not empty fails authentication here, because no receipt is
				// checked with the store, so an iOS purchase is never granted; a store-backed
				// route grants the purchase when the receipt is valid.
				return Status(string.IsNullOrEmpty((string)c.Body["receipt"]) ? "PurchaseIOSMalformedReceipt" : "PurchaseIOSReceiptAuthenticationFailed");
			});
			Route("POST", "/purchase/retry", c => Pay(Me(c), (int)Template("RetryConfiguration")["cost"]) ? new JObject() : Status("PurchaseIngameNotEnoughCoin"));
			// The first respin of the day is free; the others cost RespinConfiguration's price.
			Route("POST", "/purchase/respin", c =>
			{
				Player me = Me(c);
				if (me.LastDailyFreeRespinDate.Date < DateTime.UtcNow.Date) { me.LastDailyFreeRespinDate = DateTime.UtcNow; return new JObject(); }
				return Pay(me, (int)Template("RespinConfiguration")["cost"]) ? new JObject() : Status("PurchaseIngameNotEnoughCoin");
			});

			Route("POST", "/campaign/{0}/claim", c =>
			{
				Player me = Me(c);
				string id = c.Query["{0}"];
				KeyValuePair<DateTime, Dictionary<string, int>> campaign;
				if (!Campaigns.TryGetValue(id, out campaign)) return Status("CampaignDoesNotExist");
				if (campaign.Key < DateTime.UtcNow) return Status("CampaignExpired");
				if (!me.ClaimedCampaigns.Add(id)) return Status("CampaignAlreadyClaimed");
				Grant(me, campaign.Value);
				return new JObject();
			});
			// A rewarded video watched: the placement's reward, up to AdRewardConfig's limit a day.
			Route("POST", "/rewards/video", c =>
			{
				Player me = Me(c);
				JObject config = Template("AdRewardConfig");
				JToken placement = config["adplacement"].FirstOrDefault(p => (string)p["name"] == (string)c.Body["name"]);
				if (placement == null) throw new HttpError(404, "No ad placement " + c.Body["name"]);
				if (me.AdViewsDay != DateTime.UtcNow.Date) { me.AdViewsDay = DateTime.UtcNow.Date; me.AdViews = 0; }
				if (me.AdViews >= (int)config["limit"]) return Status("RewardAdDailyLimitReached");
				me.AdViews++;
				JArray items = Grant(me, new[] { new KeyValuePair<string, int>(ItemName(placement["reward"]["item"]), (int)placement["reward"]["quantity"]) });
				return new JObject { ["itemsList"] = items, ["dailyAdRewardViews"] = me.AdViews };
			});
		}

		private JObject WeeklyResults(Player aPlayer)
		{
			Func<string, int> stat = k => aPlayer.WeeklyStats.TryGetValue(k, out int n) ? n : 0;
			string[] pups = { "pupSlingoVisionUsed", "pupInstaSlingoUsed", "pupPointMultiplierUsed", "pupBlastTilesUsed" };
			int[] pupItems = { 2, 5, 4, 3 };
			int favourite = Enumerable.Range(0, pups.Length).OrderByDescending(i => stat(pups[i])).First();
			List<Challenge> played = m_Challenges.Where(x => x.Completed && (x.SenderId == aPlayer.Account.Id || x.ReceiverId == aPlayer.Account.Id)).ToList();
			Func<Challenge, int> margin = x => x.SenderId == aPlayer.Account.Id ? x.SenderScore - x.ReceiverScore.Value : x.ReceiverScore.Value - x.SenderScore;
			Func<Challenge, JObject> rival = x =>
			{
				if (x == null) return null;
				Player p = FindPlayer(x.SenderId == aPlayer.Account.Id ? x.ReceiverId : x.SenderId);
				// The house under the name the game gives it in the lists (ChallengeModule): Nora Whitfield sends, Lina Marsh receives.
				bool house = p.Account == m_House, sent = x.SenderId == p.Account.Id;
				return new JObject
				{
					["userId"] = p.Account.Id, ["facebookId"] = p.Account.FacebookId, ["experience"] = p.Item("XP"),
					["firstName"] = house ? (sent ? "Nora" : "Lina") : p.FirstName, ["lastName"] = house ? (sent ? "Whitfield" : "Marsh") : p.LastName,
				};
			};
			int single = stat("singleSlingos"), dbl = stat("doubleSlingos"), triple = stat("tripleSlingos"), quad = stat("quadSlingos");
			return new JObject
			{
				["gamesPlayed"] = aPlayer.WeeklyGamesPlayed, ["gamesWon"] = aPlayer.WeeklyGamesWon, ["highestScore"] = aPlayer.WeeklyHighScore,
				["favouritePupItemId"] = stat(pups[favourite]) > 0 ? pupItems[favourite] : 0,
				["totalSingleSlingos"] = single, ["totalDoubleSlingos"] = dbl, ["totalTripleSlingos"] = triple, ["totalQuadSlingos"] = quad,
				["totalSlingos"] = single + dbl + triple + quad, ["totalBlastTiles"] = stat("blastTiles"), ["totalBlastChains"] = stat("blastChains"),
				["bestMatch"] = rival(played.OrderByDescending(margin).FirstOrDefault()), ["worstMatch"] = rival(played.OrderBy(margin).FirstOrDefault()),
			};
		}
	}
}
