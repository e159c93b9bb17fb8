/*
 * Serializable pair of a section name and a string guid, which LocalizerManager.GetString resolves
 * to text.
 */
using System;
using AllalorAMFSerializer.attribute;

namespace allalor.localization.driver.messaging {
	[RemoteClass(alias =  "com.garrarel.snowstorm.localization.messaging.LocalizationId")]
	[Serializable]
	
	public class LocalizationId {
		
		public string sectionName;
		public string stringGuid;
	}
}
