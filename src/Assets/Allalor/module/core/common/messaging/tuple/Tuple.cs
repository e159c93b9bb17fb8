namespace allalor.common.messaging.tuple 
{
	/// <summary>
	/// Structure used for type common, should only be used when creating new class is not an option.
	/// 1.More than 4 items in a tuple should not be used
	/// 2.Deconstructing (setting Array[x] = tuple[x]) is not supported by AMF and should not be used in code either
	/// </summary>
	public abstract class Tuple
	{
		/// <summary>
		/// Only the TupleN subclasses call this; the base class holds no items.
		/// </summary>
		protected Tuple()
		{
				
		}
	}
}
