/*
 * General match settings as a Template: an integer base time, a frame count for score increments,
 * a terms-of-use link, and a double for the time-up display.
 */
using System;
using FullSerializer;
using com.garrarel.snowstorm.template;

namespace com.garrarel.slingo.templates
{
	[Serializable]
	public class GameGeneralConfig : Template
	{
		public int gameBaseTime;
		public int scoreIncrementFrameCount;
		public string termsOfUseUrl;
		public double timeUpDisplaySecond;

		public override string ToString ()
		{
			return "[GameGeneralConfig gameBaseTime=\"" + gameBaseTime + "\", scoreIncrementFrameCount=\"" + scoreIncrementFrameCount + "\", termsOfUseUrl=\"" + termsOfUseUrl + "\", timeUpDisplaySecond=\"" + timeUpDisplaySecond + "\"]";
		}
	}
}
