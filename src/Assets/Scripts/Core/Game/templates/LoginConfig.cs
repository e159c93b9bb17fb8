/*
 * Template holding the minimal and maximal password lengths as plain integers, loaded from
 * serialized data and echoed by ToString.
 */
using System;
using FullSerializer;
using com.garrarel.snowstorm.template;

namespace com.garrarel.slingo.templates
{
	[Serializable]
	public class LoginConfig : Template
	{
		public int maximalPasswordLength;
		public int minimalPasswordLength;

		public override string ToString ()
		{
			return "[LoginConfig maximalPasswordLength=\"" + maximalPasswordLength + "\", minimalPasswordLength=\"" + minimalPasswordLength + "\"]";
		}
	}
}
