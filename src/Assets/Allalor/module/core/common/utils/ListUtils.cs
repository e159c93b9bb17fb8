namespace allalor.common.utils
{
	using System.Collections;
	using System.Text;
	
	/// <summary>
	/// List helpers.
	/// </summary>
	public static class ListUtils
	{
		/// <summary>
		/// Writes the count and each entry of a list, one a line.
		/// </summary>
		public static string ListDump(IList list)
		{
			if (list == null)
				return "null";
			
			var builder = new StringBuilder();
			builder.AppendFormat("{0} (Count={1})", list.GetType(), list.Count);
			for (var i = 0; i < list.Count; i++)
			{
				builder.AppendLine();
				builder.AppendFormat("[{0}] {1}", i, list[i] ?? "null");
			}
			return builder.ToString();
		}
	}
}
