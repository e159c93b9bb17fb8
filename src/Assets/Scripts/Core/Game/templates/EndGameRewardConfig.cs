/*
 * Template holding three integer XP amounts, winningXP, losingXP and dnfXP, loaded from serialized
 * data and echoed by ToString.
 */
using System;
using FullSerializer;
using com.garrarel.snowstorm.template;

namespace com.garrarel.slingo.templates
{
	[Serializable]
	public class EndGameRewardConfig : Template
	{
		public int winningXP;
		public int losingXP;
		public int dnfXP;

		public override string ToString ()
		{
			return "[EndGameRewardConfig winningXP=\"" + winningXP + "\", losingXP=\"" + losingXP + "\", dnfXP=\"" + dnfXP + "\"]";
		}
	}
}
