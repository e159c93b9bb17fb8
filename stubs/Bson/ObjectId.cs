// Stands in for the BSON library's org.bson.types.ObjectId (the Java driver's 12-byte document id, as ported to C#):
// a new id is the time in seconds, a number for this machine and process, and a counter.
using System;
using System.Threading;

namespace org.bson.types
{
	public class ObjectId
	{
		private static readonly int s_Machine = (Environment.MachineName.GetHashCode() & 0xffffff) << 8 | (Environment.ProcessId & 0xff);
		private static int s_NextInc = new System.Random().Next();

		public int _time;
		public int _machine;
		public int _inc;

		public static ObjectId GenerateNewId()
		{
			return new ObjectId
			{
				_time = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
				_machine = s_Machine,
				_inc = Interlocked.Increment(ref s_NextInc),
			};
		}
	}
}
