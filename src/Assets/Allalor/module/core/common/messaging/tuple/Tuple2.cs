/*
 * Untyped two-item tuple registered for AMF under a remote class alias. The parameterless
 * constructor leaves both items null for the deserializer to fill.
 */
namespace allalor.common.messaging.tuple 
{
	using System;
	using AllalorAMFSerializer.attribute;

	[RemoteClass(alias = "com.garrarel.common.messaging.tuple.Tuple2")]
	public class Tuple2 : Tuple
	{
		public object Item1;
		public object Item2;

		[Obsolete("The parameterless constructor should only be used for AMF deserialization")]
		public Tuple2 ()
		{
			
		}

		public Tuple2 (object item1, object item2)
		{
			Item1 = item1;
			Item2 = item2;
		}

		public override string ToString ()
		{
			// Items are formatted with their own ToString, and null items print as empty quotes.
			return string.Format("[Tuple2 Item1='{0}', Item2='{1}']", Item1, Item2);
		}
	}
}
