using System.Collections.Generic;

namespace com.garrarel.snowstorm.versioning.census
{
	/// <summary>
	/// The items of the last census loaded, by id.
	/// </summary>
	public sealed class CensusCache
	{
		private static readonly CensusCache sInstance = new CensusCache();
		
		#region Constructors
		
		private CensusCache()
		{
			Cache = new Dictionary<string, CensusItem>();
		}
		
		#endregion
		
		#region Properties
		
		public static CensusCache Instance { get { return sInstance; } }
		
		public readonly Dictionary<string, CensusItem> Cache;
		
		#endregion
		
		#region Methods
		
		/// <summary>
		/// Keeps the items of a new census in place of the ones kept.
		/// </summary>
		internal void Replace(IEnumerable<CensusItem> aItems)
		{
			Cache.Clear();
			foreach (CensusItem item in aItems)
			{
				Cache[item.Id] = item;
			}
		}
		
		public void Clear()
		{
			Cache.Clear();
		}
		
		#endregion
	}
}
