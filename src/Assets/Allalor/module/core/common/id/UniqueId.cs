namespace allalor.common.id
{
	using System.Diagnostics;
	using System.Threading;
	
	/// <summary>
	/// Utility class generating unique identifier in a thread safe way
	/// </summary>
	public static class UniqueId
	{
		public const int MIN_ID = 0;
		public const int MAX_ID = int.MaxValue;
		
		private static int currentId = 0;
		
		/// <summary>
		/// The next unique identifier
		/// </summary>
		public static int Next {
			get {
				// When the counter holds MAX_ID it is first reset to MIN_ID, so the increment
				// below returns 1 instead of overflowing to a negative value.
				Interlocked.CompareExchange(ref currentId, MIN_ID, MAX_ID);
				
				int newId = Interlocked.Increment(ref currentId);
				return newId;
			}
		}
		
		/// <summary>
		/// Useful for testing purpose
		/// </summary>
		/// <param name="value"></param>
		[Conditional("DEBUG")]
		internal static void SetId(int value)
		{
			Interlocked.Exchange(ref currentId, value);
		}
	}
}
