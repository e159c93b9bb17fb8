/*
 * Overloaded factory that picks the tuple class from the number of arguments, from two to eight.
 * Each overload only calls the matching public constructor, so the result is the same as calling
 * it directly, without the obsolete warning on the parameterless constructors. The overloads for
 * five or more items are themselves marked obsolete, so callers get the warning at the call site.
 */
namespace allalor.common.messaging.tuple 
{
	using System;
		
	public static class TupleUtils
	{
		/// <summary>
		/// Two arguments give a Tuple2; there is no one-item overload.
		/// </summary>
		public static Tuple2 Create(object item1, object item2)
		{
			return new Tuple2(item1, item2);
		}

		public static Tuple3 Create(object item1, object item2, object item3)
		{
			return new Tuple3(item1, item2, item3);
		}

		public static Tuple4 Create(object item1, object item2, object item3, object item4)
		{
			return new Tuple4(item1, item2, item3, item4);
		}

		/// <summary>
		/// From five items on, the compiler warns at each call, in the same way as the obsolete
		/// tuple classes.
		/// </summary>
		[Obsolete("Tuples with more than 4 items should not be used, think about creating an object instead.")]
		public static Tuple5 Create(object item1, object item2, object item3, object item4, object item5)
		{
			return new Tuple5(item1, item2, item3, item4, item5);
		}

		[Obsolete("Tuples with more than 4 items should not be used, think about creating an object instead.")]
		public static Tuple6 Create(object item1, object item2, object item3, object item4, object item5, object item6)
		{
			return new Tuple6(item1, item2, item3, item4, item5, item6);
		}

		[Obsolete("Tuples with more than 4 items should not be used, think about creating an object instead.")]
		public static Tuple7 Create(object item1, object item2, object item3, object item4, object item5, object item6, object item7)
		{
			return new Tuple7(item1, item2, item3, item4, item5, item6, item7);
		}

		[Obsolete("Tuples with more than 4 items should not be used, think about creating an object instead.")]
		public static Tuple8 Create(object item1, object item2, object item3, object item4, object item5, object item6, object item7, object item8)
		{
			return new Tuple8(item1, item2, item3, item4, item5, item6, item7, item8);
		}
	}
}
