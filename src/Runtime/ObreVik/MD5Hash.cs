/*
 * Computes MD5 digests of files, byte arrays and streams as hex strings, and compares two sources
 * by their digests. The path overload opens the file and hands the stream to the stream overload,
 * and every digest goes through ConvertHashToString, so equal content always yields equal strings.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ObreVik
{
	public class MD5Hash 
	{
		public MD5Hash()
		{
		}

		public static string GetHash(string aPath)
		{
			string result;
			using (Stream lStream = File.OpenRead(aPath))
			{
				result = GetHash(lStream);
			}
											
			return result;
		}
	
		public static string GetHash(byte[] aBytes)
		{
			byte[] lHash;
			using (MD5 lMd5 = MD5.Create())
			{
				lHash = lMd5.ComputeHash(aBytes);
			}
			return ConvertHashToString(lHash);
		}
	
		public static string GetHash(Stream aStream)
		{
			// A null or unreadable stream yields null instead of throwing.
			if (aStream == null || !aStream.CanRead)
			{
				return null;
			}
			
			byte[] lHash;
			using (MD5 lMd5 = MD5.Create())
			{
				// ComputeHash reads from the stream's current position to its end, so the stream
				// is left at its end.
				lHash = lMd5.ComputeHash(aStream);
			}
			return ConvertHashToString(lHash);
		}

		public static bool CompareHashToFile(string aMD5, string aPath) 
		{
			string str = MD5Hash.GetHash(aPath);
			// The string comparison is ordinal and case-sensitive, so an uppercase hex digest
			// never matches.
			return aMD5 == str;
		}

		public static bool CompareHashes(string aPath1, string aPath2)
		{
			return GetHash(aPath1) == GetHash(aPath2);
		}

		public static bool CompareHashes(string aPath, Stream aStream)
		{
			return GetHash(aPath) == GetHash(aStream);
		}

		public static bool CompareHashes(string aPath, byte[] aBytes)
		{
			return GetHash(aPath) == GetHash(aBytes);
		}

		public static bool CompareHashes(Stream aStream1, string aStream2)
		{
			return GetHash(aStream1) == GetHash(aStream2);
		}

		public static bool CompareHashes(Stream aStream, byte[] aBytes)
		{
			return GetHash(aStream) == GetHash(aBytes);
		}

		public static bool CompareHashes(byte[] aBytes1, byte[] aBytes2)
		{
			return GetHash(aBytes1) == GetHash(aBytes2);
		}

		private static string ConvertHashToString(byte[] aData)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < aData.Length; i++)
			{
				// The x2 format writes each byte as two lowercase hex digits, so 16 MD5 bytes give
				// 32 characters; for example, 0x0A becomes 0a.
				sb.Append(aData[i].ToString("x2"));
			}
			return sb.ToString();
		}
	}
}
