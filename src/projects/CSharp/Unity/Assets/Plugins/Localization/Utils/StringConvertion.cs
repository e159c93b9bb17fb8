using System;
using System.Text;

namespace allalor.localization.driver.utils {
	/// <summary>
	/// Convert Strings from/to byte[]. UTF-8 encoding is used.
	///</summary>
	public static class StringConvertion {
		/// <summary>
		/// Convert a UTF-8 String object into bytes in Actionscript UTF8 encoding.
		/// The result is prefixed with the byte length as a big-endian 16-bit value.
		///</summary>
		///<param name="str">String to convert to encoded byte array.</param>
		///<returns>Encoded UTF8 String byte array</returns>
		public static byte[] ToAMFByteArray(string str) 
		{
			byte[] data = Encoding.UTF8.GetBytes(str);
			byte[] buffer = new byte[2];

			// The limit is the positive range of the signed 16-bit prefix. It counts encoded
			// bytes, not characters.
			if (data.Length > 32767) {
				throw new System.ArgumentException( String.Format( "Trying to serialize a string that is bigger than {0} bytes...", data.Length) );
			}

			short length = (short)data.Length;
			// Big-endian, high byte first. Example: 300 bytes gives 0x01 then 0x2C.
			buffer[0] = (byte)((length >> 8) & 0xFF);
			buffer[1] = (byte)(length & 0xFF);
			
			return ByteArrayCombiner.Combine(buffer, data);
		}
		
		/// <summary> 
		/// Converts a UTF-8 String object from bytes. 
		/// @param data Byte Array of the serialized String in UTF8 Encoding
		/// @param startIndex The index to start convertion
		/// @return Converted String from UTF8 Byte Array starting at startIndex
		/// </summary>
		public static string ReadUTF(byte[] data, int startIndex = 0) 
		{
			int stringSizeSpec = 2;
			byte[] lengthBytes = new byte[stringSizeSpec];
			Array.Copy(data, startIndex, lengthBytes, 0, stringSizeSpec);
			// The prefix is big-endian but BitConverter reads in machine order, so the bytes are
			// reversed on little-endian hosts.
			if (BitConverter.IsLittleEndian) {
				Array.Reverse(lengthBytes);
			}
			
			// Example: prefix 0x00 0x05 reads the 5 bytes after the prefix.
			short stringLength = BitConverter.ToInt16(lengthBytes, 0);
			return Encoding.UTF8.GetString(data, startIndex + stringSizeSpec, stringLength);
		}
	}
}
