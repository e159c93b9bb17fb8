using System;

namespace MongoDB.Bson
{
	/// <summary>
	/// Various constants used by classes in MongoDB.Bson.
	/// </summary>
	public static class BsonConstants
	{
		// private static fields
		private static readonly long __dateTimeMaxValueMillisecondsSinceEpoch;
		private static readonly long __dateTimeMinValueMillisecondsSinceEpoch;
		private static readonly DateTime __unixEpoch;
		
		// static constructor
		static BsonConstants()
		{
			// Kind is Utc, but DateTime subtraction ignores Kind, so values compared with these
			// limits should already be in UTC.
			__unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			// A tick is 100 ns, so dividing by 10000 gives milliseconds; DateTime.MaxValue yields
			// 253402300799999, with the sub-millisecond part truncated.
			__dateTimeMaxValueMillisecondsSinceEpoch = (DateTime.MaxValue - __unixEpoch).Ticks / 10000;
			// DateTime.MinValue is before the epoch, so this is negative: -62135596800000.
			__dateTimeMinValueMillisecondsSinceEpoch = (DateTime.MinValue - __unixEpoch).Ticks / 10000;
		}

		// public static properties
		/// <summary>
		/// Gets the largest number of milliseconds after the Unix epoch that can be represented.
		/// </summary>
		/// <value>
		/// The largest number of milliseconds after the Unix epoch that can be represented.
		/// </value>
		public static long DateTimeMaxValueMillisecondsSinceEpoch
		{
			get { return __dateTimeMaxValueMillisecondsSinceEpoch; }
		}

		/// <summary>
		/// Gets the largest number of milliseconds before the Unix epoch that can be represented.
		/// </summary>
		/// <value>
		/// The largest number of milliseconds before the Unix epoch that can be represented.
		/// </value>
		public static long DateTimeMinValueMillisecondsSinceEpoch
		{
			get { return __dateTimeMinValueMillisecondsSinceEpoch; }
		}

		/// <summary>
		/// Gets the Unix epoch.
		/// </summary>
		/// <value>
		/// The Unix epoch.
		/// </value>
		public static DateTime UnixEpoch
		{
			get { return __unixEpoch; }
		}
	}
}
