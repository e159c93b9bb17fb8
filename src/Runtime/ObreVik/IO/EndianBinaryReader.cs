using System;
using System.IO;
using System.Text;

namespace ObreVik.IO {
	/// <summary>
	/// <para>
	/// Equivalent of <see cref="System.IO.BinaryReader"/>, but reading numbers in the byte order of an <see cref="EndianBitConverter"/>.
	/// Given only a stream it reads big-endian (network and Flash order); strings are UTF-8.
	/// </para>
	/// </summary>
	public class EndianBinaryReader : IDisposable
	{
		#region Fields
		private readonly EndianBitConverter mBitConverter;
		private readonly Stream mStream;
		private readonly Decoder mDecoder;
		private readonly byte[] mBuffer = new byte[8];
		private bool mDisposed;
		#endregion

		/// <summary>
		/// Constructs a big-endian reader of the given stream.
		/// </summary>
		public EndianBinaryReader(Stream aStream)
		{
			mBitConverter = new BigEndianBitConverter();
			mStream = aStream;
			mDecoder = Encoding.UTF8.GetDecoder();
		}

		#region Read methods
		public byte ReadByte()
		{
			ReadInternal(1);
			return mBuffer[0];
		}

		public short ReadInt16()
		{
			ReadInternal(2);
			return BitConverter.ToInt16(mBuffer, 0);
		}

		public ushort ReadUInt16()
		{
			ReadInternal(2);
			return BitConverter.ToUInt16(mBuffer, 0);
		}

		public uint ReadUInt32()
		{
			ReadInternal(4);
			return BitConverter.ToUInt32(mBuffer, 0);
		}

		public float ReadSingle()
		{
			ReadInternal(4);
			return BitConverter.ToSingle(mBuffer, 0);
		}

		/// <summary>
		/// Reads the given number of UTF-8 characters.
		/// </summary>
		public char[] ReadChars(int aCount)
		{
			char[] lChars = new char[aCount];
			char[] lOne = new char[1];
			int lRead = 0;
			while (lRead < aCount)
			{
				ReadInternal(1);
				if (mDecoder.GetChars(mBuffer, 0, 1, lOne, 0) == 1)
				{
					lChars[lRead++] = lOne[0];
				}
			}
			return lChars;
		}

		/// <summary>
		/// Reads a string written with its length first, 7 bits a byte, then its UTF-8 bytes.
		/// </summary>
		public string ReadString()
		{
			int lLength = 0;
			int lShift = 0;
			byte lByte;
			do
			{
				lByte = ReadByte();
				lLength |= (lByte & 0x7f) << lShift;
				lShift += 7;
			} while ((lByte & 0x80) != 0);

			byte[] lData = new byte[lLength];
			ReadFully(lData, lLength);
			return Encoding.UTF8.GetString(lData);
		}
		#endregion

		#region Private methods
		// Reads the bytes of a number into mBuffer, in the order of this machine.
		private void ReadInternal(int aSize)
		{
			ReadFully(mBuffer, aSize);
			if (mBitConverter.IsLittleEndian() != BitConverter.IsLittleEndian)
			{
				Array.Reverse(mBuffer, 0, aSize);
			}
		}

		private void ReadFully(byte[] aData, int aSize)
		{
			if (mDisposed)
			{
				throw new ObjectDisposedException("EndianBinaryReader");
			}
			int lIndex = 0;
			while (lIndex < aSize)
			{
				int lRead = mStream.Read(aData, lIndex, aSize - lIndex);
				if (lRead == 0)
				{
					throw new EndOfStreamException(string.Format("End of stream reached with {0} byte{1} left to read.", aSize - lIndex, aSize - lIndex == 1 ? "" : "s"));
				}
				lIndex += lRead;
			}
		}
		#endregion

		/// <summary>
		/// Closes the stream.
		/// </summary>
		public void Dispose()
		{
			if (!mDisposed)
			{
				mDisposed = true;
				mStream.Dispose();
			}
		}
	}
}
