/*
 * Invite incentive rewards as a Template. FullSerializer fsProperty attributes map the lower-case
 * and numeric keys in the data onto these fields, so FriendRewards reads the tiers keyed "1" to
 * "4" into the lists one to four.
 */
using System;
using FullSerializer;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;

namespace com.garrarel.slingo.templates
{
	[Serializable]
	public class IncentiveInviteConfig : Template
	{
		[fsProperty("inviterRewards")]
		public FriendRewards InviterRewards;

		[fsProperty("fbMergeRewards")]
		public List<RewardTemplate> FBMergeRewards = new List<RewardTemplate>();

		public override string ToString ()
		{
			return base.ToString ();
		}

	}

	[Serializable]
	public class FriendRewards
	{
		public int rewardTierCount = 4;

		[fsProperty("1")]
		public List<RewardTemplate> one;

		[fsProperty("2")]
		public List<RewardTemplate> two;

		[fsProperty("3")]
		public List<RewardTemplate> three;

		[fsProperty("4")]
		public List<RewardTemplate> four;

		public override string ToString ()
		{
			return base.ToString ();
		}
	}
}
