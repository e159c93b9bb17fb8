/*
 * Template storing English and French text for completed and received challenge notifications;
 * ToString prints only the type name and never the messages.
 */
using System;
using FullSerializer;
using com.garrarel.snowstorm.template;

namespace com.garrarel.slingo.templates
{
	[Serializable]
	public class SwrveNotificationConfig : Template
	{
		public string completedChallengeEnglishMessage;
		public string completedChallengeFrenchMessage;
		public string receivedChallengeEnglishMessage;
		public string receivedChallengeFrenchMessage;

		public override string ToString ()
		{
			return "[SwrveNotificationConfig]";
		}
	}
}
