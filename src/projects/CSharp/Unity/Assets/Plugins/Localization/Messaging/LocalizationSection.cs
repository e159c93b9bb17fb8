/*
 * Deserialized AMF3 payload for one section: byte blobs of length-prefixed UTF-8 guids and
 * strings, plus index lists of offsets that StringSection binary-searches.
 */
using System.Collections.Generic;
using AllalorAMFSerializer.attribute;

namespace allalor.localization.driver.messaging {
	[RemoteClass(alias =  "com.garrarel.snowstorm.core.resource.amf.LocalizationSection")]
	public class LocalizationSection {
		
		public string sectionName;
		
		public string cultureCode;

		public List<int> sortedByUTF;
		
		public List<long> resourceIdSortedByUTF;
		
		public List<List<int>> sortedByGuid;
		
		public List<List<long>> sortedByResourceId;
		
		public byte[] guids;
		public byte[] strings;
	}
}
