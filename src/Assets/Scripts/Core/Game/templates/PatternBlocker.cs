/*
 * Two serializable template records for grid modifiers: PatternBlocker lists the cases a blocker
 * pattern covers, VoidCellPlacement names one void cell.
 */
using System;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;

namespace com.garrarel.slingo.templates
{
	[Serializable]
	public class PatternBlocker : Template
	{
		/// <summary>
		/// GridController watches these positions until none of them is still a pattern case.
		/// </summary>
		public List<GameData.Pos> PatternPosition;

		public override string ToString ()
		{
			return "[PatternBlocker PatternPosition=\"" + PatternPosition + "\"]";
		}
	}

	[Serializable]
	public class VoidCellPlacement : Template
	{
		public GameData.Pos Position;

		public override string ToString ()
		{
			return "[VoidCellPlacement Position=\"" + Position + "\"]";
		}
	}
}
