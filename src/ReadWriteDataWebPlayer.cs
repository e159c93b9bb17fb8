/*
 * Provides the same save and load operations on top of PlayerPrefs instead of files, with no
 * encryption. Each manager's version-prefixed data is Base64-encoded and stored under the key
 * aPath followed by the manager id. An index entry under "*aPath*" holds a serialized set of every
 * such key written for that path, and FileExists and DeleteFile rely on that set. Partial save and
 * load fall back to the full operations.
 */
using System;
using System.Collections.Generic;
using System.IO;
using OptimizedSerialization;
using UnityEngine;

namespace BelmeZa
{
	public class ReadWriteDataWebPlayer : ISaveLoadMethods
	{
		#region Protected logger
		protected InternalLogWrapper m_Log = Debug.GetInternalLogger(Debug.GenerateLoggerName(typeof (ReadWriteDataWebPlayer)));
		#endregion
		
		// Save Data To File
		public ESaveResult SaveToFile(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData)
		{
			try
			{
				// Unlike the file-based version, a null save callback only logs and skips that
				// manager; the others are still stored.
				Dictionary<string, byte[]> dataByManagerId = new Dictionary<string, byte[]>();
				string fileName = Path.GetFileNameWithoutExtension(aPath);

				foreach (SaveMethodGlobal.RegistrationInfo aRegInfo in aRegsData)
				{
					if (aRegInfo.m_SaveFunction != null)
					{
						using (MemoryStream aMemStream = new MemoryStream())
						{
							using (BinaryWriter aWpr = new BinaryWriter(aMemStream))
							{
								OptzSerializer<int>.Write(aWpr, aRegInfo.m_Version);
								aRegInfo.m_SaveFunction(aWpr);
								dataByManagerId.Add(aRegInfo.m_ManagerId, aMemStream.ToArray());
							}
						}
					}
					else
					{
						m_Log.ErrorFormat("[ProfileManager] Save Callback file ({0}) and manager ({1}) is NULL", fileName, aRegInfo.m_ManagerId);
					}
				}
				
				foreach (KeyValuePair<string, byte[]> kvp in dataByManagerId)
				{
					string aString = Convert.ToBase64String(kvp.Value);
					// The key is a plain concatenation: aPath "profile0" and manager "Audio" give
					// "profile0Audio".
					PlayerPrefs.SetString(aPath + kvp.Key, aString);
				}
				
				// The index is merged with the set already stored, so keys from earlier saves stay
				// listed.
				UpdatePlayerPrefsIndex(aPath, dataByManagerId);
			}
			catch (Exception e)
			{
				m_Log.ErrorFormat("[ProfileManager] File {0} doesn't exist. Exception : {1}", aPath, e);
				// Any exception, including a PlayerPrefs or serialization failure, is reported as
				// FileNotFound.
				return ESaveResult.FileNotFound;
			}

			return ESaveResult.Success;
		}

		public ESaveResult SavePartialToFile(string aPath, string aManagerId, List<SaveMethodGlobal.RegistrationInfo> aRegsData)
		{
			return SaveToFile(aPath, aRegsData);
		}

		public ELoadResult LoadFromFile(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData)
		{
			try
			{
				Dictionary<string, byte[]> dataByManagerId = new Dictionary<string, byte[]>();

				foreach (SaveMethodGlobal.RegistrationInfo aRegInfo in aRegsData)
				{
					// A manager without a stored key gets no dictionary entry, so the second loop
					// resets it.
					if (!PlayerPrefs.HasKey(aPath + aRegInfo.m_ManagerId))
					{
						continue;
					}

					string aString = PlayerPrefs.GetString(aPath + aRegInfo.m_ManagerId);
					byte[] aArray = Convert.FromBase64String(aString);
					dataByManagerId.Add(aRegInfo.m_ManagerId, aArray);
				}
				
				foreach (SaveMethodGlobal.RegistrationInfo aRegInfo in aRegsData)
				{
					if (dataByManagerId.ContainsKey(aRegInfo.m_ManagerId))
					{
						if (aRegInfo.m_LoadFunction != null)
						{
							using (MemoryStream aMemStream = new MemoryStream(dataByManagerId[aRegInfo.m_ManagerId]))
							{
								using (BinaryReader aRdr = new BinaryReader(aMemStream))
								{
									int version;
									OptzSerializer<int>.Read(aRdr, out version);
									aRegInfo.m_LoadFunction(aRdr, version);
								}
							}
						}
						else
						{
							m_Log.ErrorFormat("[ProfileManager] Load Callback file ({0}) and manager ({1}) is NULL", aPath, aRegInfo.m_ManagerId);
						}
					}
					else
					{
						if (aRegInfo.m_ResetFunction != null)
						{
							aRegInfo.m_ResetFunction();
						}
						else
						{
							m_Log.ErrorFormat("[ProfileManager] Reset Callback file ({0}) and manager ({1}) is NULL", aPath, aRegInfo.m_ManagerId);
						}
					}
				}
			}
			catch (Exception e)
			{
				// A Base64 decode error or a throwing callback also ends up here as FileNotFound.
				// Managers processed earlier keep what they loaded.
				m_Log.ErrorFormat("[ProfileManager] File {0} doesn't exist. Exception : {1}", aPath, e);
				return ELoadResult.FileNotFound;
			}

			return ELoadResult.Success;
		}
		
		public ELoadResult LoadPartialFromFile(string aPath, string aManagerId, List<SaveMethodGlobal.RegistrationInfo> aRegsData)
		{
			return LoadFromFile(aPath, aRegsData);
		}

		public EFileExistsResult FileExists(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData)
		{
			string aIndexKey = GetIndexKey(aPath);
			HashSet<string> set = LoadPlayerPrefsIndex(aIndexKey);

			// The path counts as existing if any indexed key is still present.
			foreach (string key in set)
			{
				if (PlayerPrefs.HasKey(key))
				{
					return EFileExistsResult.FileExists;
				}
			}

			return EFileExistsResult.FileNotFound;
		}

		public EDeleteResult DeleteFile(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData)
		{
			EDeleteResult result = EDeleteResult.FileNotFound;
			
			string indexKey = GetIndexKey(aPath);
			HashSet<string> set = LoadPlayerPrefsIndex(indexKey);
			
			// Without the index entry this returns FileNotFound, even if data keys under aPath
			// remain.
			if (!PlayerPrefs.HasKey(indexKey))
			{
				return result;
			}

			PlayerPrefs.DeleteKey(indexKey);
			result = EDeleteResult.Success;

			foreach (string key in set)
			{
				if (PlayerPrefs.HasKey(key))
				{
					PlayerPrefs.DeleteKey(key);
				}
			}

			return result;
		}
		
#region Private static helpers for PlayerPrefs
		private static string GetIndexKey(string aPath)
		{
			// For example, "profile0" becomes "*profile0*", which differs from every data key
			// built as aPath plus a manager id.
			return string.Format("*{0}*", aPath);
		}

		private static void UpdatePlayerPrefsIndex(string aPath, Dictionary<string, byte[]> aDictionary)
		{
			string aIndexKey = GetIndexKey(aPath);
			HashSet<string> set = LoadPlayerPrefsIndex(aIndexKey);
			foreach (KeyValuePair<string, byte[]> kvp in aDictionary)
			{
				string key = aPath + kvp.Key;
				set.Add(key);
			}

			string base64;
			using (MemoryStream memStream = new MemoryStream())
			{
				using (BinaryWriter writer = new BinaryWriter(memStream))
				{
					OptzSerializer<HashSet<string>, string>.Write(writer, set);
					base64 = Convert.ToBase64String(memStream.ToArray());
				}
			}

			PlayerPrefs.SetString(aIndexKey, base64);
		}
		
		private static HashSet<string> LoadPlayerPrefsIndex(string aIndexKey)
		{
			HashSet<string> set;

			// A missing or empty index yields a new empty set, so callers can always iterate or
			// add to it.
			string base64 = PlayerPrefs.GetString(aIndexKey, string.Empty);
			if (!string.IsNullOrEmpty(base64))
			{
				byte[] bytes;
				bytes = Convert.FromBase64String(base64);
				using (MemoryStream memStream = new MemoryStream(bytes))
				{
					using (BinaryReader reader = new BinaryReader(memStream))
					{
						OptzSerializer<HashSet<string>, string>.Read(reader, out set);
					}
				}
			}
			else
			{
				set = new HashSet<string>();
			}
			return set;
		}
#endregion
	}
}
