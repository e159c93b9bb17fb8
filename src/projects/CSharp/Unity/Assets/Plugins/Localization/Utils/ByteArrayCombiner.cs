using System;

namespace allalor.localization.driver.utils {
	/// <summary>
	/// Combines two byte arrays together.
	///</summary>
	public static class ByteArrayCombiner {
		///<summary>
		/// Combine two byte arrays together.
		///</summary>
		///<param name="first">The first byte[].</param>
		///<param name="second">The second byte[].</param>
		///<returns>The combined byte[].</returns>
		public static byte[] Combine(byte[] first, byte[] second) {
			// Example: a 2-byte prefix plus 5 data bytes gives 7 bytes, with first's bytes
			// leading.
			byte[] result = new byte[first.Length + second.Length];
			System.Buffer.BlockCopy(first, 0, result, 0, first.Length);
			System.Buffer.BlockCopy(second, 0, result, first.Length, second.Length);
			return result;
		}
	}
}
