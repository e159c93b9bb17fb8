/*
 * Saves and loads a profile as one encrypted file. Each registered manager's save callback writes
 * into its own byte array, prefixed with its version, and these arrays are gathered in a
 * dictionary keyed by manager id. The dictionary is then serialized, encrypted and written, after
 * the previous file is copied aside. Loading decrypts and deserializes the dictionary, then passes
 * each manager a reader positioned after its version. A manager whose entry is missing gets its
 * reset callback instead. Partial variants rewrite or load a single manager's entry. m_FStream is
 * shared by every method and is overwritten by each one that opens a file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ObreVik;
using OptimizedSerialization;

namespace BelmeZa
{
	public class ReadWriteData : ISaveLoadMethods
	{
		#region Private logger
		private readonly InternalLogWrapper m_Log = Debug.GetInternalLogger(Debug.GenerateLoggerName(typeof(ReadWriteData)));
		#endregion

		#region Protected fields
		protected Stream m_FStream;
		#endregion

		// Save Data To File
		public ESaveResult SaveToFile(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData)
		{
			try
			{
				// A directory failure returns CreateDirectoryError before any save callback runs.
				if (!ObreVik.IO.Directory.Exists(Path.GetDirectoryName(aPath)))
				{
					ObreVik.IO.Directory.CreateDirectory(Path.GetDirectoryName(aPath));
				}
			}
			catch (Exception e)
			{
				m_Log.WarnFormat("[ProfileManager] Directory error! Exception : {0}", e);
				return ESaveResult.CreateDirectoryError;
			}

			Dictionary<string, byte[]> dataByManagerId = new Dictionary<string, byte[]>();
			string fileName = Path.GetFileNameWithoutExtension(aPath);
			var cloudBackup = false;

			foreach (SaveMethodGlobal.RegistrationInfo aRegInfo in aRegsData)
			{
				// A single null save callback aborts the whole save with SaveFunctionNull, and
				// nothing is written.
				if (aRegInfo.m_SaveFunction != null)
				{
					cloudBackup = cloudBackup || aRegInfo.m_CloudBackup; // Backup is required when at least one callback request the backup on the file.
					
					using (MemoryStream aMemStream = new MemoryStream())
					{
						using (BinaryWriter aWpr = new BinaryWriter(aMemStream))
						{
							// The version is written first so that loading can read it back before
							// handing the reader to the load callback. This order must match the
							// reads in the load methods.
							OptzSerializer<int>.Write(aWpr, aRegInfo.m_Version);
							aRegInfo.m_SaveFunction(aWpr);
							// A duplicate m_ManagerId makes Add throw, and that exception is not
							// caught here.
							dataByManagerId.Add(aRegInfo.m_ManagerId, aMemStream.ToArray());
						}
					}
				}
				else
				{
					m_Log.ErrorFormat("[ProfileManager] Save Callback file ({0}) and manager ({1}) is NULL", fileName, aRegInfo.m_ManagerId);
					return ESaveResult.SaveFunctionNull;
				}
			}
			
			return SaveFileCheck(aPath, dataByManagerId, cloudBackup);
		}

		public ESaveResult SavePartialToFile(string aPath, string aManagerId, List<SaveMethodGlobal.RegistrationInfo> aRegsData)
		{
			// If the directory or the file is missing there is nothing to merge into, so every
			// registration is saved in full.
			if (!ObreVik.IO.Directory.Exists(Path.GetDirectoryName(aPath)) || !ObreVik.IO.File.Exists(aPath))
			{
				return SaveToFile(aPath, aRegsData);
			}

			try
			{
				m_FStream = ObreVik.IO.File.OpenRead(aPath);
			}
			catch (Exception e)
			{
				m_Log.ErrorFormat("[ProfileManager] File {0} read error Exception : {1}", aPath, e);
				return ESaveResult.ReadFileError;
			}

			Dictionary<string, byte[]> dataByManagerId;
			
			using (MemoryStream memStream = new MemoryStream())
			{
				EncryptData.Decrypt(m_FStream, memStream);
				using (BinaryReader aRdr = new BinaryReader(memStream))
				{
					OptzSerializer<Dictionary<string, byte[]>, string, byte[]>.Read(aRdr, out dataByManagerId);
				}

				// The file is closed here because SaveFileCheck copies and recreates the same
				// path.
				ObreVik.IO.StreamUtils.CloseStream(m_FStream);
			}
			
			string fileName = Path.GetFileNameWithoutExtension(aPath);
			var cloudBackup = false;
			// The backup flag is computed over all registrations because the rewritten file still
			// holds every manager's data.
			foreach (SaveMethodGlobal.RegistrationInfo aRegInfo in aRegsData)
			{
				cloudBackup = cloudBackup || aRegInfo.m_CloudBackup; // Backup is required when at least one callback request the backup on the file.
			}
			// Only the first registration matching aManagerId is re-saved, and all other entries
			// are written back as read. If no registration matches, the file is rewritten
			// unchanged.
			foreach (SaveMethodGlobal.RegistrationInfo aRegInfo in aRegsData)
			{
				if (aRegInfo.m_ManagerId != aManagerId)
				{
					continue;
				}

				if (aRegInfo.m_SaveFunction != null)
				{
					using (MemoryStream aMemStream = new MemoryStream())
					{
						using (BinaryWriter aWpr = new BinaryWriter(aMemStream))
						{
							OptzSerializer<int>.Write(aWpr, aRegInfo.m_Version);
						
							aRegInfo.m_SaveFunction(aWpr);
						}

						if (dataByManagerId.ContainsKey(aManagerId))
						{
							dataByManagerId[aManagerId] = aMemStream.ToArray();
						}
						else
						{
							dataByManagerId.Add(aManagerId, aMemStream.ToArray());
						}
					}
				}
				else
				{
					m_Log.ErrorFormat("[ProfileManager] Save Callback file <{0}> and manager <{1}> is NULL", fileName, aRegInfo.m_ManagerId);
					return ESaveResult.SaveFunctionNull;
				}
				break;
			}
			
			return SaveFileCheck(aPath, dataByManagerId, cloudBackup);
		}

		public ELoadResult LoadFromFile(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData)
		{
			string fileName = Path.GetFileNameWithoutExtension(aPath);
			
			try
			{
				m_FStream = ObreVik.IO.File.OpenRead(aPath);
			}
			catch (Exception e)
			{
				// If the file cannot be opened, every manager is reset and FileNotFound is
				// returned.
				foreach (SaveMethodGlobal.RegistrationInfo aRegInfo in aRegsData)
				{
					if (aRegInfo.m_ResetFunction != null)
					{
						aRegInfo.m_ResetFunction();
					}
					else
					{
						m_Log.ErrorFormat("[ProfileManager] Reset Callback file ({0}) and manager ({1}) is NULL Exception : {2}", fileName, aRegInfo.m_ManagerId, e);
					}
				}

				return ELoadResult.FileNotFound;
			}
			
			using (MemoryStream memStream = new MemoryStream())
			{
				try
				{
					EncryptData.Decrypt(m_FStream, memStream);
					
					Dictionary<string, byte[]> dataByManagerId;
					using (BinaryReader aRdr = new BinaryReader(memStream))
					{
						OptzSerializer<Dictionary<string, byte[]>, string, byte[]>.Read(aRdr, out dataByManagerId);
					}

					// Entries in the file that have no registration are ignored, and registrations
					// with no entry are reset.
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
								m_Log.ErrorFormat("[ProfileManager] Load Callback file ({0}) and manager ({1}) is NULL", fileName, aRegInfo.m_ManagerId);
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
								m_Log.ErrorFormat("[ProfileManager] Reset Callback file ({0}) and manager ({1}) is NULL", fileName, aRegInfo.m_ManagerId);
							}
						}
					}
					
					return ELoadResult.Success;
				}
				catch (Exception e)
				{
					m_Log.ErrorFormat("[ProfileManager] Some data can't be read in file : {0}  Exception : {1}", fileName, e);
					return ELoadResult.ReadFileError;
				}
				finally
				{
					// The file stream is disposed on every path once it has been opened.
					m_FStream.Dispose();
				}
			}
		}
		
		public ELoadResult LoadPartialFromFile(string aPath, string aManagerId, List<SaveMethodGlobal.RegistrationInfo> aRegsData)
		{
			try
			{
				m_FStream = ObreVik.IO.File.OpenRead(aPath);
			}
			catch (Exception)
			{
				// Unlike LoadFromFile, a missing file here resets nothing.
				return ELoadResult.FileNotFound;
			}

			string fileName = Path.GetFileNameWithoutExtension(aPath);
			
			using (MemoryStream memStream = new MemoryStream())
			{
				try
				{
					EncryptData.Decrypt(m_FStream, memStream);
					
					Dictionary<string, byte[]> dataByManagerId;
					using (BinaryReader aRdr = new BinaryReader(memStream))
					{
						OptzSerializer<Dictionary<string, byte[]>, string, byte[]>.Read(aRdr, out dataByManagerId);
					}

					foreach (SaveMethodGlobal.RegistrationInfo aRegInfo in aRegsData)
					{
						if (aRegInfo.m_ManagerId != aManagerId)
						{
							continue;
						}

						// A missing entry resets only the requested manager. The break stops the
						// loop after the first matching registration.
						if (!dataByManagerId.ContainsKey(aRegInfo.m_ManagerId))
						{
							if (aRegInfo.m_ResetFunction != null)
							{
								aRegInfo.m_ResetFunction();
							}
							else
							{
								m_Log.ErrorFormat("[ProfileManager] Reset Callback file ({0}) and manager ({1}) is NULL", fileName, aRegInfo.m_ManagerId);
							}
							break;
						}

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
							m_Log.ErrorFormat("[ProfileManager] Load Callback for file ({0}) and manager ({1}) is NULL", fileName, aRegInfo.m_ManagerId);
						}
						break;
					}
					
					return ELoadResult.Success;
				}
				catch (Exception e)
				{
					m_Log.ErrorFormat("[ProfileManager] Some data can't be read in file : {0} Exception : {1}", fileName, e);
					return ELoadResult.ReadFileError;
				}
				finally
				{
					ObreVik.IO.StreamUtils.CloseStream(m_FStream);
				}
			}
		}
		
		public EFileExistsResult FileExists(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData)
		{
			// Only checks the path; the registrations are not used.
			return ObreVik.IO.File.Exists(aPath) ? EFileExistsResult.FileExists : EFileExistsResult.FileNotFound;
		}
		public EDeleteResult DeleteFile(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData)
		{
			if (ObreVik.IO.File.Exists(aPath))
			{
				ObreVik.IO.File.Delete(aPath);
				return EDeleteResult.Success;
			}
			
			return EDeleteResult.FileNotFound;
		}
		
		#region Protected methods
		protected ESaveResult SaveFileCheck(string aPath, Dictionary<string, byte[]> aDicToSave, bool aBackupToCloud)
		{
			// For aPath "saves/profile.sav" this gives "saves/profileCopySave" followed directly
			// by m_ExtensionFile.
			string copyPath = string.Format("{0}/{1}{2}{3}", Path.GetDirectoryName(aPath), Path.GetFileNameWithoutExtension(aPath), "CopySave", ProfileManager.Instance.m_ExtensionFile);
			if (ObreVik.IO.File.Exists(aPath))
			{
				// The old copy is deleted first because Copy with overwrite set to false would
				// throw if it already existed.
				ObreVik.IO.File.Delete(copyPath);
				ObreVik.IO.File.Copy(aPath, copyPath, false);
				
				// The previous file is flagged as excluded from cloud backup before it is
				// overwritten. The flag is set again after the write, whatever the write result.
				ObreVik.CurrentDevice.SetNoCloudBackupFlag(aPath);
			}

			ESaveResult result = WriteFile(aPath, aDicToSave);

			if (aBackupToCloud)
			{
				ObreVik.CurrentDevice.ResetNoCloudBackupFlag(aPath);
			}
			else
			{
				ObreVik.CurrentDevice.SetNoCloudBackupFlag(aPath);
			}

			return result;
		}
		
		protected ESaveResult WriteFile(string aPath, Dictionary<string, byte[]> aDicToSave)
		{
			// The estimate is the UTF-8 key bytes plus the raw value lengths, taken before
			// serialization and encryption. For example, key "Audio" (5 bytes) with a 100-byte
			// value needs 105.
			if (!CurrentDevice.HasStorageFreeSpace(GetSizeRequired(aDicToSave)))
			{
				return ESaveResult.NotEnoughFreeStorageSpace;
			}
			
			using (MemoryStream memStream = new MemoryStream())
			{

				try
				{
					// File.Create truncates aPath, so a failure after this point leaves it
					// incomplete, while the copy made by SaveFileCheck keeps the prior content.
					using (m_FStream = ObreVik.IO.File.Create(aPath))
					{
						using (BinaryWriter aWpr = new BinaryWriter(memStream))
						{
							OptzSerializer<Dictionary<string, byte[]>, string, byte[]>.Write(aWpr, aDicToSave);
							// Rewinds the buffer so that Encrypt reads the serialized bytes from
							// the start.
							memStream.Seek(0, SeekOrigin.Begin);
							EncryptData.Encrypt(memStream, m_FStream);
						}
					}
				}
				catch (Exception e)
				{
					m_Log.ErrorFormat("Error while writing the file: {0}", e.Message);
					return ESaveResult.WriteFileError;
				}
				
				return ESaveResult.Success;
			}
		}
		
		private static int GetSizeRequired(Dictionary<string, byte[]> aDicToSave)
		{
			var result = 0;
			foreach (KeyValuePair<string, byte[]> kvp in aDicToSave)
			{
				result += System.Text.Encoding.UTF8.GetByteCount(kvp.Key);
				result += kvp.Value.Length;
			}

			return result;
		}
		#endregion
	}
}
