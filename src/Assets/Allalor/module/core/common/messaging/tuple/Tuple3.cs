/*
 * Adds a third item to Tuple2, so a Tuple3 can be used wherever a Tuple2 is expected. The full
 * constructor passes the first two items to Tuple2's constructor.
 */
namespace allalor.common.messaging.tuple 
{
	using System;
	using AllalorAMFSerializer.attribute;
	
	[RemoteClass(alias = "com.garrarel.common.messaging.tuple.Tuple3")]
	public class Tuple3 : Tuple2
	{
		public object Item3;
		
		[Obsolete("The parameterless constructor should only be used for AMF deserialization")]
		public Tuple3 ()
			: base()
		{
			
		}

		public Tuple3 (object item1, object item2, object item3)
			: base(item1, item2)
		{
			Item3 = item3;
		}

		public override string ToString ()
		{
			return string.Format("[Tuple3 Item1='{0}', Item2='{1}', Item3='{2}']", Item1, Item2, Item3);
		}
	}
}
