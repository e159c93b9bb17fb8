/*
 * Point values per scoring event, kept as integers in one Template: daubs, single to quad slingos,
 * patterns, blast slingos with a chain bonus, jokers, super jokers and blocker breaks. ToString
 * prints all eleven fields in declaration order.
 */
using System;
using FullSerializer;
using com.garrarel.snowstorm.template;

namespace com.garrarel.slingo.templates
{
	[Serializable]
	public class GameScoreConfig : Template
	{
		public int daub;
		public int singleSlingo;
		public int doubleSlingo;
		public int tripleSlingo;
		public int quadSlingo;
		public int pattern;
		public int blastSlingo;
		public int blastChainBonus;
		public int joker;
		public int superJoker;
		public int blockerBreak;
	
		public override string ToString ()
		{
			return "[GameScoreConfig daub=\"" + daub + "\", singleSlingo=\"" + singleSlingo + "\", doubleSlingo=\"" + doubleSlingo + "\", tripleSlingo=\"" + tripleSlingo + "\", quadSlingo=\"" + quadSlingo + "\", pattern=\"" + pattern + "\", blastSlingo=\"" + blastSlingo + "\", blastChainBonus=\"" + blastChainBonus + "\", joker=\"" + joker + "\", superJoker=\"" + superJoker + "\", blockerBreak=\"" + blockerBreak + "\"]";
		}
	}
}
