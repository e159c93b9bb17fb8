namespace allalor.common.atomic
{
	using System.Threading;
	
	/// <summary>
	/// Boolean value that can be read and swapped atomically.
	/// </summary>
	public class AtomicBoolean
	{
		private int value;
		
		public AtomicBoolean(bool initialValue)
		{
			value = initialValue ? 1 : 0;
		}
		
		/// <summary>
		/// Gets the current value.
		/// </summary>
		public bool Value {
			get { return Interlocked.CompareExchange(ref value, 0, 0) == 1; }
		}
		
		/// <summary>
		/// Sets the value to <paramref name="update"/> if it is equal to <paramref name="expect"/>.
		/// </summary>
		/// <returns><c>true</c> if the value was set.</returns>
		public bool CompareAndSet(bool expect, bool update)
		{
			int e = expect ? 1 : 0;
			int u = update ? 1 : 0;
			return Interlocked.CompareExchange(ref value, u, e) == e;
		}
	}
}
