using System.Collections.Generic;

using FullSerializer;

namespace com.garrarel.snowstorm.versioning.census
{
	/// <summary>
	/// The census file: its version and the items it lists.
	/// </summary>
	public class Census
	{
		/// <summary>
		/// The JSON keys are "version" and "items", whatever the field names.
		/// </summary>
		[fsProperty("version")]
		public int Version;
		
		/// <summary>
		/// A new census starts with an empty list, not null.
		/// </summary>
		[fsProperty("items")]
		public List<CensusItem> Items = new List<CensusItem>();
	}
}
