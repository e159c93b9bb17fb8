/*
 * Declares the file backends the profile manager saves to, and the AES step applied to save files
 * between a plain stream and an encrypted one. EncryptData derives its key and IV from a fixed
 * phrase on each call, so Decrypt reads back what Encrypt wrote.
 */
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace BelmeZa
{
	/// <summary>
	/// Where the profile manager keeps its files: each file holds the blobs of the managers registered on it.
	/// </summary>
	public interface ISaveLoadMethods
	{
		ESaveResult SaveToFile(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData);
		ESaveResult SavePartialToFile(string aPath, string aManagerId, List<SaveMethodGlobal.RegistrationInfo> aRegsData);
		ELoadResult LoadFromFile(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData);
		ELoadResult LoadPartialFromFile(string aPath, string aManagerId, List<SaveMethodGlobal.RegistrationInfo> aRegsData);
		EFileExistsResult FileExists(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData);
		EDeleteResult DeleteFile(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData);
	}

	/// <summary>
	/// Encrypts the save files (AES, with the game's own key) between two streams.
	/// </summary>
	public static class EncryptData
	{
		private const string KEY_PHRASE = "BelmeZa.ProfileManager.SaveFile";

		private static Aes CreateAes()
		{
			// The key is the 32-byte SHA-256 digest of the phrase, which selects AES-256. The IV
			// is bytes 8 to 23 of that same digest.
			Aes aes = Aes.Create();
			using (SHA256 sha = SHA256.Create())
			{
				byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(KEY_PHRASE));
				aes.Key = hash;
				byte[] iv = new byte[16];
				System.Array.Copy(hash, 8, iv, 0, 16);
				aes.IV = iv;
			}
			return aes;
		}

		public static void Encrypt(Stream aSource, Stream aDestination)
		{
			// Rewinds the source, so all of it is encrypted even if it was just written.
			aSource.Position = 0;
			using (Aes aes = CreateAes())
			using (ICryptoTransform encryptor = aes.CreateEncryptor())
			{
				// The true argument leaves aDestination open for the caller after encryption.
				CryptoStream crypto = new CryptoStream(aDestination, encryptor, CryptoStreamMode.Write, true);
				aSource.CopyTo(crypto);
				// Writes the last padded block; without it the tail of the data would be missing.
				crypto.FlushFinalBlock();
			}
		}

		public static void Decrypt(Stream aSource, Stream aDestination)
		{
			using (Aes aes = CreateAes())
			using (ICryptoTransform decryptor = aes.CreateDecryptor())
			using (CryptoStream crypto = new CryptoStream(aSource, decryptor, CryptoStreamMode.Read, true))
			{
				// Decryption starts from the source's current position, which is not rewound here.
				crypto.CopyTo(aDestination);
			}
			// Rewinds the plaintext so the caller reads it from the start.
			aDestination.Position = 0;
		}
	}
}
