using FullSerializer;

namespace com.garrarel.snowstorm.versioning.census
{
	/// <summary>
	/// One file listed by the census: its id, version, type, the class it holds and its path under the files path.
	/// </summary>
	public class CensusItem
	{
		#region Properties
		
		[fsProperty("id")]
		public string Id { get; internal set; }
		
		[fsProperty("version")]
		public int Version { get; internal set; }
		
		[fsProperty("type")]
		public string CensusItemType { get; internal set; }
		
		[fsProperty("cname")]
		public string CName { get; internal set; }
		
		[fsProperty("path")]
		public string Path { get; internal set; }
		
		#endregion
		
		public override bool Equals(object obj)
		{
			CensusItem item = obj as CensusItem;
			if (item == null)
			{
				return false;
			}
			return Id == item.Id && Version == item.Version;
		}
		
		public override int GetHashCode()
		{
			return Id == null ? 0 : Id.GetHashCode();
		}
		
		public override string ToString()
		{
			return "[CensusItem id=\"" + Id + "\", version=\"" + Version + "\", type=\"" + CensusItemType + "\", cname=\"" + CName + "\", path=\"" + Path + "\"]";
		}
	}
}
