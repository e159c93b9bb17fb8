namespace ObreVik.IO {
	/// <summary>
	/// <para>
	/// <see cref="EndianBitConverter"/> subclass which converts to and from big-endian byte arrays.
	/// </para>
	/// </summary>
	public sealed class BigEndianBitConverter : EndianBitConverter
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public BigEndianBitConverter() {}

		/// <summary>
		///<para>
		/// Indicates whether the byte order is little-endian.
		/// </para>
		///</summary>
		///<returns>
		///<para>
		/// Always <c>false</c>.
		/// </para>
		///</returns>		
		public sealed override bool IsLittleEndian()
		{
			return false;
		}

		#region Public properties

		/// <summary>
		///<para>
		/// Overriden to indicate that the endiannes is big endian
		/// </para>
		///</summary>
		///<returns>
		///<para>
		/// <c>ObreVik.IO.Endianness.BigEndian</c>
		/// </para>
		///</returns>
		public sealed override Endianness Endianness
		{
			get { return Endianness.BigEndian; }
		}
		#endregion

		#region Protected implementation

		/// <summary>
		/// <para>
		/// Provides big-endian byte conversions.
		/// </para>
		/// </summary>
		protected override void CopyBytesImpl (long value, int bytes, byte[] buffer, int index)
		{
			// Writes from the last byte backwards. For example, value 0x0102 with bytes 2 and
			// index 0 gives buffer[0]=0x01 and buffer[1]=0x02.
			int endOffset=index+bytes-1;
			for (int i=0; i < bytes; i++)
			{
				buffer[endOffset-i] = unchecked((byte)(value & 0xff));
				value >>= 8;
			}
		}

		/// <summary>
		/// <para>
		/// Provides big-endian byte conversions.
		/// </para>
		/// </summary>
		protected override long FromBytes(byte[] buffer, int startIndex, int bytesToConvert)
		{
			long ret = 0;
			for (int i=0; i < bytesToConvert; i++)
			{
				// The first byte ends up most significant. No sign extension happens, so four 0xFF
				// bytes give 0xFFFFFFFF, not -1.
				ret = unchecked((ret << 8) | buffer[startIndex+i]);
			}
			return ret;
		}

		#endregion
	}
}
