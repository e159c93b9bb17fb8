/*
 * Challenge match settings loaded as a Template: notification and inactivity limits, entry and
 * response costs per match type, and flat payout amounts. It also holds a nested ChallengePayouts,
 * whose GetRingoPayout maps a point total to a ringo reward through the ranges in
 * ChallengePayoutIncrement.
 */
using System;
using FullSerializer;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;

namespace com.garrarel.slingo.templates
{
	[Serializable]
	public class ChallengeConfig : Template
	{
		public int pushNotificationHoursLimit;
		public int daysOfInactivityLimit;

		// cost
		public int randomMatchCost;
		public int randomMatchResponseCost;
		public int friendMatchCost;
		public int friendMatchResponseCost;

		// payout
		public int winAmount;
		public int bigWinAmount;
		public int scoreDeltaThreshold;
		public int retryWinAmount;
		public int retryBigWinAmount;
		public int challengeExpiryNotificationAllowanceMins;

		public ChallengePayouts payouts;

		public override string ToString ()
		{
			return "[ChallengeConfig pushNotificationHoursLimit=\"" + pushNotificationHoursLimit + "\", daysOfInactivityLimit=\"" + daysOfInactivityLimit + "\", randomMatchCost=\"" + randomMatchCost + "\", randomResponseMatchCost=\"" + randomMatchResponseCost + "\", friendMatchCost=\"" + friendMatchCost + "\", friendResponseMatchCost=\"" + friendMatchResponseCost + "\", winAmount=\"" + winAmount + "\", bigWinAmount=\"" + bigWinAmount + "\", scoreDeltaThreshold=\"" + scoreDeltaThreshold + "\"]";
		}
	}

	[Serializable]
	public class ChallengePayouts
	{
		public List<ChallengePayoutIncrement> basePayouts;
		public int scoreIncrementThreshold;
		public int ringosPerIncrement;
		public int maxRingoPayout;
		public int minScoreToScale;
		public int bigWinScoreDeltaThreshold;

		/// <summary>
		/// Walks basePayouts in list order and returns ringoAmount of the first entry whose
		/// inclusive lower-to-upper range contains points, or 0 if no entry matches. With [0..999 →
		/// 10] and [1000..4999 → 25], 1000 gives 25 and 5000 gives 0. If ranges overlap, the
		/// earlier entry wins. basePayouts must be set before calling.
		/// </summary>
		public int GetRingoPayout(int points) {
			foreach (ChallengePayoutIncrement entry in basePayouts)
			{
				if(points >= entry.lower && points <= entry.upper)
				{
					return entry.ringoAmount;
				}
			}
			return 0;
		}
	}

	[Serializable]
	public class ChallengePayoutIncrement
	{
		public int lower;
		public int upper;
		public int ringoAmount;
	}
}
