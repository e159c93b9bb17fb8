/*
 * Powerup config with no fields of its own; it only extends AbstractPowerupConfig and overrides
 * ToString.
 */
using com.garrarel.snowstorm.template;
using System;
using UnityEngine;

namespace com.garrarel.slingo.templates
{
	[Serializable]
	public class SlingoVisionConfig : AbstractPowerupConfig
	{
		public override string ToString ()
		{
			return "[SlingoVisionConfig ]";
		}
	}
}
