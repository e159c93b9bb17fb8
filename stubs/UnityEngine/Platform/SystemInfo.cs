// Stand-in for UnityEngine.SystemInfo: the facts of the (simulated) Android phone the game runs on.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class SystemInfo
	{
		// Stable for one data folder (Android keeps it per install): a hash of Application.persistentDataPath.
		public static string deviceUniqueIdentifier
		{
			get
			{
				using (MD5 md5 = MD5.Create())
				{
					byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(Application.persistentDataPath));
					return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
				}
			}
		}
		public static string deviceModel { get { return "Stand-in Phone"; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
	}
}
