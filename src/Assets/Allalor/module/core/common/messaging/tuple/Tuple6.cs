/*
 * Six-item obsolete tuple registered for AMF. It extends Tuple5 with Item6, so a Tuple6 can also
 * be used where any smaller tuple in the chain is expected.
 */
namespace allalor.common.messaging.tuple 
{
	using System;
	using AllalorAMFSerializer.attribute;

	[RemoteClass(alias = "com.garrarel.common.messaging.tuple.Tuple6")]
	[Obsolete("Tuples with more than 4 items should not be used, think about creating an object instead.")]
	public class Tuple6 : Tuple5
	{
		public object Item6;

		[Obsolete("The parameterless constructor should only be used for AMF deserialization")]
		public Tuple6 ()
			: base()
		{
		}

		/// <summary>
		/// Each base constructor sets its own slice of items, down to Tuple2, which sets the first
		/// two.
		/// </summary>
		public Tuple6 (object item1, object item2, object item3, object item4, object item5, object item6)
			: base(item1, item2, item3, item4, item5)
		{
		    Item6 = item6;
		}

		public override string ToString ()
		{
			return string.Format("[Tuple6 Item1='{0}', Item2='{1}', Item3='{2}', Item4='{3}', Item5='{4}', Item6='{5}']", Item1, Item2, Item3, Item4, Item5, Item6);
		}
	}
}
