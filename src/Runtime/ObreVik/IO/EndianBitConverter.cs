namespace ObreVik.IO {
	/// <summary>
	/// <para>
	/// Equivalent of <see cref="System.BitConverter"/>, but with either endianness.
	/// The subclasses give the byte order (<see cref="LittleEndianBitConverter"/>, <see cref="BigEndianBitConverter"/>).
	/// </para>
	/// </summary>
	public abstract class EndianBitConverter
	{
		#region Endianness of this converter

		/// <summary>
		/// Indicates the byte order ("endianess") in which data is converted using this class.
		/// </summary>
		public abstract bool IsLittleEndian();

		/// <summary>
		/// Indicates the byte order ("endianess") in which data is converted using this class.
		/// </summary>
		public abstract Endianness Endianness { get; }

		#endregion

		#region Protected implementation

		/// <summary>
		/// Copies the given number of bytes from the least-specific end of the specified value into the
		/// specified byte array, beginning at the specified index, in the converter's byte order.
		/// </summary>
		protected abstract void CopyBytesImpl(long value, int bytes, byte[] buffer, int index);

		/// <summary>
		/// Converts the given number of bytes from the given array, starting at the given index, into a long,
		/// in the converter's byte order.
		/// </summary>
		protected abstract long FromBytes(byte[] buffer, int startIndex, int bytesToConvert);

		#endregion
	}
}
