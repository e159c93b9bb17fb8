/*
 * Four-item tuple built on Tuple3 and carrying its own AMF alias. Its first three items come from
 * the base chain, so a Tuple4 can also be read as a Tuple3 or a Tuple2.
 */
namespace allalor.common.messaging.tuple 
{
	using System;
	using AllalorAMFSerializer.attribute;

	[RemoteClass(alias = "com.garrarel.common.messaging.tuple.Tuple4")]
	public class Tuple4 : Tuple3
	{
		public object Item4;

		[Obsolete("The parameterless constructor should only be used for AMF deserialization")]
		public Tuple4 ()
			: base()
		{
			
		}

		public Tuple4 (object item1, object item2, object item3, object item4)
			: base(item1, item2, item3)
		{
			Item4 = item4;
		}

		public override string ToString ()
		{
			return string.Format("[Tuple4 Item1='{0}', Item2='{1}', Item3='{2}', Item4='{3}']", Item1, Item2, Item3, Item4);
		}
	}
}
