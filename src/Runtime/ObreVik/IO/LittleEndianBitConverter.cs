namespace ObreVik.IO {
	/// <summary>
	/// <para>
	/// <see cref="EndianBitConverter"/> subclass which converts to and from little-endian byte arrays.
	/// </para>
	/// </summary>
	public sealed class LittleEndianBitConverter : EndianBitConverter
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public LittleEndianBitConverter() {}

		/// <summary>
		///<para>
		/// Indicates whether the byte order is little-endian.
		/// </para>
		///</summary>
		///<returns>
		///<para>
		/// Always <c>true</c>.
		/// </para>
		///</returns>		
		public sealed override bool IsLittleEndian()
		{
			return true;
		}

		#region Public properties

		/// <summary>
		///<para>
		/// Overriden to indicate that the endiannes is little endian
		/// </para>
		///</summary>
		///<returns>
		///<para>
		/// <c>ObreVik.IO.Endianness.LittleEndian</c>
		/// </para>
		///</returns>
		public sealed override Endianness Endianness
		{
			get { return Endianness.LittleEndian; }
		}
		#endregion

		#region Protected implementation

		/// <summary>
		/// <para>
		/// Provides little-endian byte conversions.
		/// </para>
		/// </summary>
		protected override void CopyBytesImpl (long value, int bytes, byte[] buffer, int index)
		{
			for (int i=0; i < bytes; i++)
			{
				buffer[i+index] = unchecked((byte)(value & 0xff));
				value >>= 8;
			}
		}

		/// <summary>
		/// <para>
		/// Provides little-endian byte conversions.
		/// </para>
		/// </summary>
		protected override long FromBytes(byte[] buffer, int startIndex, int bytesToConvert)
		{
			long ret = 0;
			for (int i=0; i < bytesToConvert; i++)
			{
				ret = unchecked((ret << 8) | buffer[startIndex+bytesToConvert-1-i]);
			}
			return ret;
		}

		#endregion
	}
}
