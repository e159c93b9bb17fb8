#if (UNITY_WP8 || UNITY_IPHONE || UNITY_ANDROID || UNITY_XBOX360 || UNITY_PS3) && !UNITY_EDITOR
#else
	#define LOG_ALL
#endif
using UnityEngine;
using System;
using System.Collections.Generic;
using ObreVik;
using System.IO;
using BelmeZa;

namespace BelmeZa
{
	/// <summary>
	/// The ProfilManager Class
	/// </summary>
	[AllalorManager()]
	public class ProfileManager : MonoBehaviour
	{
		public static ProfileManager Instance { private set; get; }
		[NonSerialized()] private static SaveMethodQuick		s_SaveMethodQuick = null;
		[NonSerialized()] private static SaveMethodAdvanced		s_SaveMethodAdvanced = null;

		[NonSerialized()] private static InternalLogWrapper		s_Logger = null;

		public static SaveMethodQuick InstanceQuick
		{
			get { return s_SaveMethodQuick ?? (s_SaveMethodQuick = new SaveMethodQuick()); }
		}
		public static SaveMethodAdvanced InstanceAdvanced
		{
			get { return s_SaveMethodAdvanced ?? (s_SaveMethodAdvanced = new SaveMethodAdvanced()); }
		}

		public const string EXTENSION_COPY_SAVE = "CopySave";
		private const string STRING_GUEST = "Guest";
		public const string REPERTORY_USER = "@CurUser";
		public string	m_ExtensionFile = ".svg";
		public string	m_NameFileGlobalBase = "BaseGlobalFile";
		public int m_SaveVersion = 1;

		#region Private
		private static InternalLogWrapper Logger
		{
			get { return s_Logger ?? (s_Logger = Debug.GetInternalLogger(Debug.GenerateLoggerName(typeof(ProfileManager), string.Empty))); }
		}

		private bool m_FirstLoadComplete = false;
		public bool FirstLoadComplete
		{
			set { m_FirstLoadComplete = value; }
			get { return m_FirstLoadComplete; }
		}
		private List<string> m_Profiles = new List<string>();
		public List<string> GetProfiles { get { LoadProfileList(); return m_Profiles; } }
		private string m_CurrentUser = STRING_GUEST;

		private string m_Persistent = string.Empty;
		private string m_PersistentUser = string.Empty;
		public string Persistent { get { return m_Persistent; } }
		public string PersistentUser { get { return m_PersistentUser; } }
		public string CurrentUser { get { return m_CurrentUser; } }

		protected void Awake()
		{
			if (Instance != null)
			{
				Logger.ErrorFormat("{0} - Duplicate found initializing instance '{1}': an instance already exists, we expect that this manager work as a singleton.\nWill overwrite '{2}' by this new one", typeof(ProfileManager).Name, GetType().Name, Instance.GetType().Name);
			}
			Instance = this;

			m_Persistent = Application.persistentDataPath;
			m_PersistentUser = Application.persistentDataPath + "/User/";

			if (Application.isWebPlayer)
				SetReadWriteMethods(new ReadWriteDataWebPlayer());
			else
				SetReadWriteMethods(new ReadWriteData());
			InitializeSelf();
		}
		#endregion

		#region Public Methods
		private void InitializeSelf()
		{
			SaveMethodGlobal.RegistrationInfo infoGlobal = new SaveMethodGlobal.RegistrationInfo("/",
																							 m_NameFileGlobalBase,
																							 "ProfileManager",
																							 Load,
																							 Save,
																							 Reset,
																							 0,
																							 false,
																							 false);
			BelmeZa.ProfileManager.InstanceAdvanced.Register(infoGlobal);
			if (BelmeZa.ProfileManager.InstanceAdvanced.LoadDataFromFile("/", m_NameFileGlobalBase, false) != ELoadResult.Success)
			{
				BelmeZa.ProfileManager.InstanceAdvanced.ResetDataFile("/", m_NameFileGlobalBase, false);
			}

		}
		public void LoadDataManager()
		{
			BelmeZa.ProfileManager.InstanceAdvanced.LoadDataFromFile("/", m_NameFileGlobalBase, false);
		}
		public void SaveDataManager()
		{
			BelmeZa.ProfileManager.InstanceAdvanced.SaveDataToFile("/", m_NameFileGlobalBase, false);
		}

		protected virtual void OnDestroy()
		{}

		protected void OnApplicationFocus(bool aFocus)
		{}

		protected void OnApplicationQuit()
		{}

		public void SetReadWriteMethods(ISaveLoadMethods aReadWriteInstance)
		{
			SaveMethodGlobal.ReadWriteInstance = aReadWriteInstance;
		}

		public void Load(BinaryReader aBinread, int aVersion)
		{
			int versionSave;
			OptimizedSerialization.OptzSerializer<int>.Read(aBinread, out versionSave);
			if (versionSave >= 0)
			{
				OptimizedSerialization.OptzSerializer<bool>.Read(aBinread, out m_FirstLoadComplete);
				OptimizedSerialization.OptzSerializer<string>.Read(aBinread, out m_CurrentUser);
			}
			if (versionSave >= 1)
			{
				OptimizedSerialization.OptzSerializer<List<string>, string>.Read(aBinread, out m_Profiles);
			}
		}
		public void Save(BinaryWriter aBinwrite)
		{
			OptimizedSerialization.OptzSerializer<int>.Write(aBinwrite, m_SaveVersion);
			OptimizedSerialization.OptzSerializer<bool>.Write(aBinwrite, m_FirstLoadComplete);
			OptimizedSerialization.OptzSerializer<string>.Write(aBinwrite, m_CurrentUser);
			OptimizedSerialization.OptzSerializer<List<string>, string>.Write(aBinwrite, m_Profiles);
		}

		public void Reset()
		{
			m_FirstLoadComplete = false;
			m_CurrentUser = STRING_GUEST;
			m_Profiles.Clear();
		}

		#region Profile Methods
		public void SelectProfile(string aProfileName)
		{
			LoadProfileList();
			// if currenUser doesn't exist, add it and reset associate file save
			string rProfil = m_Profiles.Find(aUser => aUser == aProfileName);
			if (rProfil == null)
			{
				m_Profiles.Add(aProfileName);
				m_CurrentUser = aProfileName;
				BelmeZa.ProfileManager.InstanceAdvanced.ResetUserFiles();
			}
			else
			{
				if (aProfileName == STRING_GUEST)
					m_CurrentUser = STRING_GUEST;
				else
					m_CurrentUser = aProfileName;
				BelmeZa.ProfileManager.InstanceAdvanced.ResetUserFiles();
				BelmeZa.ProfileManager.InstanceAdvanced.LoadUserFiles();
			}
			BelmeZa.ProfileManager.InstanceAdvanced.SaveDataToFile("/", m_NameFileGlobalBase, false);
		}

		public bool DestroyProfile(string aProfileName)
		{
			bool bResult = m_Profiles.Remove(aProfileName);
			if (bResult == true)
			{
				if (m_CurrentUser == aProfileName)
				{
					m_CurrentUser = string.Empty;
				}
				if (ObreVik.IO.Directory.Exists(m_PersistentUser + aProfileName))
					ObreVik.IO.Directory.Delete(m_PersistentUser + aProfileName, true);
				BelmeZa.ProfileManager.InstanceAdvanced.SaveDataToFile("/", m_NameFileGlobalBase, false);
				return true;
			}
			return false;
		}

		public void ResetProfiles()
		{
			if (m_Profiles == null)
				m_Profiles = new List<string>();
			else
				m_Profiles.Clear();
		}

		private void LoadProfileList()
		{
			if (Application.isWebPlayer)
				return;
			if (ObreVik.IO.Directory.Exists(m_PersistentUser))
			{
				string[] paths = ObreVik.IO.Directory.GetDirectories(m_PersistentUser);
				foreach (string path in paths)
				{
					string profileName = System.IO.Path.GetFileName(path);
					if (!m_Profiles.Contains(profileName))
					{
						m_Profiles.Add(profileName);
					}
				}
			}
		}
		#endregion Profile Methods
		#endregion Methods
	}

	public class SaveMethodAdvanced : SaveMethodGlobal
	{
		#region Private
		private const string SUFFIX_ADVANCED = "_Ad";
		#endregion
		#region Public Methods
		public SaveMethodAdvanced()
		{
		}
		public void Register(RegistrationInfo aInfoRegistration)
		{
			RegistrationInfo infoToRegister = aInfoRegistration;
			infoToRegister.m_File += SUFFIX_ADVANCED;
			RegisterDic((infoToRegister.m_UserFolder == false) ? m_DicDatasGlobal : m_DicDatasUser, infoToRegister);
		}
		public void Unregister(string aPath, string aNameFile, string aManagerId, bool aUserOnly)
		{
			string NameFileToUnregister = aNameFile + SUFFIX_ADVANCED;
			UnregisterDic((!aUserOnly) ? m_DicDatasGlobal : m_DicDatasUser, aPath + NameFileToUnregister, aManagerId);
		}
		public void Unregister(RegistrationInfo aInfoRegistration)
		{
			UnregisterDic((!aInfoRegistration.m_UserFolder) ? m_DicDatasGlobal : m_DicDatasUser, aInfoRegistration.m_Path + aInfoRegistration.m_File, aInfoRegistration.m_ManagerId);
		}

		#region LoadMethods
		public ELoadResult LoadDataFromFile(string aPath, string aNameFile, bool aUserFile)
		{
			string NameFile = aNameFile + SUFFIX_ADVANCED;
			if (aUserFile == false)
			{
				return LoadDataFromFile(GetGlobalPath(aPath, NameFile), m_DicDatasGlobal[aPath + NameFile]);
			}
			if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
			{
				return LoadDataFromFile(GetUserPath(aPath, NameFile), m_DicDatasUser[aPath + NameFile]);
			}
			MLog.Warn(("ProfileManager: ProfileManager.Instance.CurrentUser == null"));
			return ELoadResult.CurrentUserNotSelected;
		}
		public ELoadResult LoadPartialFromFile(string aPath, string aNameFile, string aManagerId, bool aUserFile)
		{
			string NameFile = aNameFile + SUFFIX_ADVANCED;
			if (aUserFile == false)
			{
				return LoadDataPartialFromFile(GetGlobalPath(aPath, NameFile), aManagerId, m_DicDatasGlobal[aPath + NameFile]);
			}
			if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
			{
				return LoadDataPartialFromFile(GetUserPath(aPath, NameFile), aManagerId, m_DicDatasUser[aPath + NameFile]);
			}
			MLog.Warn(("ProfileManager: ProfileManager.Instance.CurrentUser == null"));
			return ELoadResult.CurrentUserNotSelected;
		}
		#endregion

		#region SaveMethods
		public ESaveResult SaveDataToFile(string aPath, string aNameFile, bool aUserFile)
		{
			
			string NameFile = aNameFile + SUFFIX_ADVANCED;
			if (aUserFile == false)
			{
				return SaveDataToFile(GetGlobalPath(aPath, NameFile), m_DicDatasGlobal[aPath + NameFile]);
			}
			if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
			{
				return SaveDataToFile(GetUserPath(aPath, NameFile), m_DicDatasUser[aPath + NameFile]);
			}
			MLog.Warn(("ProfileManager: ProfileManager.Instance.CurrentUser == null"));
			return ESaveResult.CurrentUserNotSelected;
		}

		public ESaveResult SavePartialFile(string aPath, string aNameFile, string aManagerId, bool aUserFile)
		{
			string NameFile = aNameFile + SUFFIX_ADVANCED;
			if (aUserFile == false)
			{
				return SaveDataPartialFile(GetGlobalPath(aPath, NameFile), aManagerId, m_DicDatasGlobal[aPath + NameFile]);
			}
			if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
			{
				return SaveDataPartialFile(GetUserPath(aPath, NameFile), aManagerId, m_DicDatasUser[aPath + NameFile]);
			}
			MLog.Warn(("ProfileManager: ProfileManager.Instance.CurrentUser == null"));
			return ESaveResult.CurrentUserNotSelected;

		}
		#endregion

		public void ResetDataFile(string aPath, string aNameFile, bool aUserFile)
		{
			string NameFile = aNameFile + SUFFIX_ADVANCED;
			if (aUserFile == false)
			{
				ResetDataFile(aPath + NameFile, m_DicDatasGlobal[aPath + NameFile]);
			}
			else if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
			{
				ResetDataFile(aPath + NameFile, m_DicDatasUser[aPath + NameFile]);
			}
		}

		public void ResetPartialFile(string aPath, string aNameFile, string aManagerId, bool aUserFile)
		{
			string NameFile = aNameFile + SUFFIX_ADVANCED;
			if (aUserFile == false)
			{
				ResetPartialFile(aPath + NameFile, aManagerId, m_DicDatasGlobal[aPath + NameFile]);
			}
			else if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
			{
				ResetPartialFile(aPath + NameFile, aManagerId, m_DicDatasUser[aPath + NameFile]);
			}
		}
		public EDeleteResult DeleteFile(string aPath, string aFileName, bool aUserFile)
		{
			string filename = aFileName + SUFFIX_ADVANCED;
			return InternalDeleteFile(aPath, filename, aUserFile);
		}
		public EFileExistsResult FileExists(string aPath, string aFileName, bool aUserFile)
		{
			string filename = aFileName + SUFFIX_ADVANCED;
			return InternalFileExists(aPath, filename, aUserFile);
		}
		#endregion
	}

	public abstract class SaveMethodGlobal
	{
		public class RegistrationInfo
		{
			public string m_File = string.Empty;
			public string m_Path = string.Empty;
			public string m_ManagerId = string.Empty;
			public int m_Version;
			public bool m_UserFolder;
			public bool m_CloudBackup;

			public Action<BinaryReader, int> m_LoadFunction;
			public Action<BinaryWriter> m_SaveFunction;
			public Action m_ResetFunction;

			public RegistrationInfo()
			{}
			public RegistrationInfo(string aPath, string aFile, string aManagerId,
									Action<BinaryReader, int> aLoad, Action<BinaryWriter> aSave, Action aReset, int aVersion, bool aUserfolder, bool aCloudBackup)
			{
				ErrorMessageDataFile(aLoad, aSave, aReset);
				m_File = aFile;
				m_Path = aPath;
				m_ManagerId = aManagerId;
				m_LoadFunction = aLoad; m_SaveFunction = aSave; m_ResetFunction = aReset;
				m_Version = aVersion;
				m_UserFolder = aUserfolder;
				m_CloudBackup = aCloudBackup;
			}

			private void ErrorMessageDataFile(Action<BinaryReader, int> aLoad, Action<BinaryWriter> aSave, Action aReset)
			{
				if (aLoad == null)
				{
					Debug.LogWarning("Callback Load is null.");
				}
				else if (aSave == null)
				{
					Debug.LogWarning("Callback Save is null.");
				}
				else if (aReset == null)
				{
					Debug.LogWarning("Callback Reset is null.");
				}
			}
		}

		#region Private
		protected InternalLogWrapper MLog { get { return m_Log ?? (m_Log = Debug.GetInternalLogger(Debug.GenerateLoggerName(typeof(SaveMethodGlobal), string.Empty))); } }
		protected InternalLogWrapper m_Log;
		#endregion
		#region Public Methods
		protected SaveMethodGlobal()
		{
		}

		protected Dictionary<string, List<RegistrationInfo>> m_DicDatasGlobal = new Dictionary<string, List<RegistrationInfo>>();
		protected Dictionary<string, List<RegistrationInfo>> m_DicDatasUser = new Dictionary<string, List<RegistrationInfo>>();
		protected List<string> m_Profiles = new List<string>();

		static public ISaveLoadMethods ReadWriteInstance { private get; set; }

		protected void RegisterDic(Dictionary<string, List<RegistrationInfo>> aDico, RegistrationInfo aInfoRegistration)
		{
			string FileName = aInfoRegistration.m_Path + aInfoRegistration.m_File;
			RegisterDic(aDico, FileName, aInfoRegistration);
		}
		protected void RegisterDic(Dictionary<string, List<RegistrationInfo>> aDico, string aPath, RegistrationInfo aInfoRegistration)
		{
			if (aDico.ContainsKey(aPath))
			{
				if (aDico[aPath].Find(aX => aX.m_ManagerId == aInfoRegistration.m_ManagerId) != null)
				{
					MLog.Error((" you already have a manager "
								 + aInfoRegistration.m_ManagerId
								 + " register to the filepath => "
								 + aPath));
				}
			}
			if (!aDico.ContainsKey(aPath))
			{
				aDico.Add(aPath, new List<RegistrationInfo>());
			}
			aDico[aPath].Add(aInfoRegistration);
		}
		protected void UnregisterDic(Dictionary<string, List<RegistrationInfo>> aDico, string aPath, string aManagerId)
		{
			if (aDico.ContainsKey(aPath))
			{
				List<RegistrationInfo> node = aDico[aPath];
				for (int i = 0, size = aDico[aPath].Count; i < size; i++)
				{
					if (node[i].m_ManagerId == aManagerId)
					{
						node.Remove(node[i]);
						break;
					}
				}
			}
		}

		#region LoadMethods

		[Obsolete]
		public bool LoadAllFiles()
		{
			bool isSuccess = (LoadGlobalFiles() == ELoadResult.Success);
			if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser) && isSuccess)
			{
				isSuccess = (LoadUserFiles() == ELoadResult.Success);
			}
			return isSuccess;
		}

		[Obsolete]
		public ELoadResult LoadGlobalFiles()
		{
			foreach (string dico in m_DicDatasGlobal.Keys)
			{
				ELoadResult result = LoadDataFromFileInternal(GetPath(Path.GetDirectoryName(dico)), Path.GetFileNameWithoutExtension(dico), false);
				if (result != ELoadResult.Success)
				{
					return result;
				}
			}
			return ELoadResult.Success;
		}
		[Obsolete]
		public ELoadResult LoadUserFiles()
		{
			foreach (string dico in m_DicDatasUser.Keys)
			{
				ELoadResult result = LoadDataFromFileInternal(GetPath(Path.GetDirectoryName(dico)), Path.GetFileNameWithoutExtension(dico), true);
				if (result != ELoadResult.Success)
				{
					return result;
				}
			}
			return ELoadResult.Success;
		}

		protected ELoadResult LoadDataFromFileInternal(string aPath, string aNameFile, bool aUserFile)
		{
			if (aUserFile == false)
			{
				return LoadDataFromFile(GetGlobalPath(aPath, aNameFile), m_DicDatasGlobal[aPath + aNameFile]);
			}
			if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
			{
				return LoadDataFromFile(GetUserPath(aPath, aNameFile), m_DicDatasUser[aPath + aNameFile]);
			}
			MLog.Warn(("[IGLOO] ProfileManager: ProfileManager.Instance.CurrentUser == null"));
			return ELoadResult.CurrentUserNotSelected;
		}

		protected ELoadResult LoadDataFromFile(string aPath, List<RegistrationInfo> aRegsData)
		{
			if (ReadWriteInstance != null)
			{
				return ReadWriteInstance.LoadFromFile(aPath, aRegsData);
			}
			DisplayErrorInterface();
			return ELoadResult.ReadWriteInstanceNull;
		}
		protected ELoadResult LoadDataPartialFromFile(string aPath, string aManagerId, List<RegistrationInfo> aRegsData)
		{
			if (ReadWriteInstance != null)
			{
				return ReadWriteInstance.LoadPartialFromFile(aPath, aManagerId, aRegsData);
			}
			DisplayErrorInterface();
			return ELoadResult.ReadWriteInstanceNull;
		}
		#endregion

		#region SaveMethods
		[Obsolete]
		public bool SaveAll()
		{
			bool isSuccess = (SaveGlobalFiles() == ESaveResult.Success);
			if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser) && isSuccess)
			{
				isSuccess = (SaveUserFiles() == ESaveResult.Success);
			}
			return isSuccess;
		}
		[Obsolete]
		public ESaveResult SaveGlobalFiles()
		{
			foreach (KeyValuePair<string, List<RegistrationInfo>> dico in m_DicDatasGlobal)
			{
				ESaveResult result = SaveDataToFileInternal(GetPath(Path.GetDirectoryName(dico.Key)), Path.GetFileNameWithoutExtension(dico.Key), false);
				if (result != ESaveResult.Success)
				{
					return result;
				}
			}
			return ESaveResult.Success;
		}
		[Obsolete]
		public ESaveResult SaveUserFiles()
		{
			foreach (KeyValuePair<string, List<RegistrationInfo>> dico in m_DicDatasUser)
			{
				ESaveResult result = SaveDataToFileInternal(GetPath(Path.GetDirectoryName(dico.Key)), Path.GetFileNameWithoutExtension(dico.Key), true);
				if (result != ESaveResult.Success)
				{
					return result;
				}
			}
			return ESaveResult.Success;
		}

		protected ESaveResult SaveDataToFileInternal(string aPath, string aNameFile, bool aUserFile)
		{
			if (aUserFile == false)
			{
				return SaveDataToFile(GetGlobalPath(aPath, aNameFile), m_DicDatasGlobal[aPath + aNameFile]);
			}
			if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
			{
				return SaveDataToFile(GetUserPath(aPath, aNameFile), m_DicDatasUser[aPath + aNameFile]);
			}
			MLog.Warn(("[IGLOO] ProfileManager: ProfileManager.Instance.CurrentUser == null"));
			return ESaveResult.CurrentUserNotSelected;
		}
		protected ESaveResult SaveDataToFile(string aPath, List<RegistrationInfo> aRegsData)
		{
			if (ReadWriteInstance != null)
			{
				return ReadWriteInstance.SaveToFile(aPath, aRegsData);
			}
			DisplayErrorInterface();
			return ESaveResult.ReadWriteInstanceNull;
		}

		protected ESaveResult SaveDataPartialFile(string aPath, string aManagerId, List<RegistrationInfo> aRegsData)
		{
			if (ReadWriteInstance != null)
			{
				return ReadWriteInstance.SavePartialToFile(aPath, aManagerId, aRegsData);
			}
			DisplayErrorInterface();
			return ESaveResult.ReadWriteInstanceNull;
		}
		#endregion

		public void ResetAllFiles()
		{
			ResetGlobalFiles();
			if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
			{
				ResetUserFiles();
			}
		}
		public void ResetGlobalFiles()
		{
			foreach (string dico in m_DicDatasGlobal.Keys)
			{
				ResetDataFile(dico, m_DicDatasGlobal[dico]);
			}
		}
		public void ResetUserFiles()
		{
			if (string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
			{
				return;
			}
			foreach (string dico in m_DicDatasUser.Keys)
			{
				ResetDataFile(dico, m_DicDatasUser[dico]);
			}
		}

		protected void ResetDataFile(string aPath, List<RegistrationInfo> aRegsData)
		{
			foreach (RegistrationInfo info in aRegsData)
			{
				if (info.m_ResetFunction != null)
				{
					info.m_ResetFunction();
				}
				else
				{
					MLog.Warn(("[ProfileManager] Reset Callback file (" + Path.GetFileNameWithoutExtension(aPath) + ") and manager (" + info.m_ManagerId + ") is NULL"));
				}
			}
		}
		protected void ResetPartialFile(string aPath, string aManagerId, List<RegistrationInfo> aRegsData)
		{
			foreach (RegistrationInfo info in aRegsData)
			{
				if (info.m_ManagerId != aManagerId)
				{
					continue;
				}
				if (info.m_ResetFunction != null)
				{
					info.m_ResetFunction();
				}
				else
				{
					MLog.Warn(("[ProfileManager] Reset Callback for file (" + Path.GetFileNameWithoutExtension(aPath) + ") and manager (" + info.m_ManagerId + ") is NULL"));
				}
				break;
			}
		}
		#endregion Methods

		public static string PathToUnixFormat(string aPath)
		{
			return aPath.Replace(@"\", "/");
		}

		#region Protected Methods
		protected string GetUserPath(string aPath, string aNameFile)
		{
			aPath = PathToUnixFormat(aPath);
			if (aPath == "/")
				return (ProfileManager.Instance.PersistentUser + ProfileManager.REPERTORY_USER + "/" + aNameFile + ProfileManager.Instance.m_ExtensionFile).Replace(ProfileManager.REPERTORY_USER, ProfileManager.Instance.CurrentUser);
			else
				return (ProfileManager.Instance.PersistentUser + ProfileManager.REPERTORY_USER + "/" + aPath + aNameFile + ProfileManager.Instance.m_ExtensionFile).Replace(ProfileManager.REPERTORY_USER, ProfileManager.Instance.CurrentUser);
		}
		protected string GetGlobalPath(string aPath, string aNameFile)
		{
			aPath = PathToUnixFormat(aPath);
			if (aPath == "/")
				return ProfileManager.Instance.Persistent + "/" + aNameFile + ProfileManager.Instance.m_ExtensionFile;
			else
				return ProfileManager.Instance.Persistent + "/" + aPath + aNameFile + ProfileManager.Instance.m_ExtensionFile;
		}
		protected string GetPath(string aPath)
		{
			aPath = PathToUnixFormat(aPath);
			if (aPath == "/")
				return aPath;
			return aPath + "/";
		}
		private void DisplayErrorInterface()
		{
			MLog.Debug(("No ISaveLoadMethod implementation initialized, use SetReadWriteMethods from ProfileManager."));
		}

		protected EDeleteResult InternalDeleteFile(string aPath, string aFileName, bool aUserFile)
		{
			if (ReadWriteInstance != null)
			{
				string filepath;
				List<RegistrationInfo> regsData;
				if (aUserFile)
				{
					if (string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
						return EDeleteResult.CurrentUserNotSelected;
					filepath = GetUserPath(aPath, aFileName);
					regsData = (m_DicDatasUser.ContainsKey(aPath + aFileName) ? m_DicDatasUser[aPath + aFileName] : null);
				}
				else
				{
					filepath = GetGlobalPath(aPath, aFileName);
					regsData = (m_DicDatasGlobal.ContainsKey(aPath + aFileName) ? m_DicDatasGlobal[aPath + aFileName] : null);
				}

				return ReadWriteInstance.DeleteFile(filepath, regsData);
			}
			DisplayErrorInterface();
			return EDeleteResult.ReadWriteInstanceNull;
		}

		protected EFileExistsResult InternalFileExists(string aPath, string aFileName, bool aUserFile)
		{
			if (ReadWriteInstance != null)
			{
				string filepath;
				List<RegistrationInfo> regsData;
				if (aUserFile)
				{
					if (string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
						return EFileExistsResult.CurrentUserNotSelected;
					filepath = GetUserPath(aPath, aFileName);
					regsData = (m_DicDatasUser.ContainsKey(aPath + aFileName) ? m_DicDatasUser[aPath + aFileName] : null);
				}
				else
				{
					filepath = GetGlobalPath(aPath, aFileName);
					regsData = (m_DicDatasGlobal.ContainsKey(aPath + aFileName) ? m_DicDatasGlobal[aPath + aFileName] : null);
				}

				return ReadWriteInstance.FileExists(filepath, regsData);
			}
			DisplayErrorInterface();
			return EFileExistsResult.ReadWriteInstanceNull;
		}
		#endregion
	}

	public class SaveMethodQuick : SaveMethodGlobal
	{
		#region Private
		private const string SUFFIX_QUICK = "_Qu";
		private const string PATH_FOLDER_BASE = "/";
		private const string NAME_MANAGER_DEFAULT = "QuickManagerId";
		#endregion

		#region Public Methods
		public SaveMethodQuick()
		{
		}
		public void Register(string aNameFile, Action<BinaryReader, int> aLoad, Action<BinaryWriter> aSave, Action aReset, int aVersion, bool aUserfolder, bool aCloudBackup)
		{
			string NameFileToRegister = aNameFile + SUFFIX_QUICK;
			RegistrationInfo infoToRegister = new RegistrationInfo(PATH_FOLDER_BASE, aNameFile, NAME_MANAGER_DEFAULT, aLoad, aSave, aReset, aVersion, aUserfolder, aCloudBackup);
			RegisterDic((aUserfolder == false) ? m_DicDatasGlobal : m_DicDatasUser, PATH_FOLDER_BASE + NameFileToRegister, infoToRegister);
		}
		public void Unregister(string aNameFile, bool aUserOnly)
		{
			string NameFileToUnregister = aNameFile + SUFFIX_QUICK;
			UnregisterDic((!aUserOnly) ? m_DicDatasGlobal : m_DicDatasUser, PATH_FOLDER_BASE + NameFileToUnregister, NAME_MANAGER_DEFAULT);
		}

		#region LoadMethods
		public ELoadResult LoadDataFromFile(string aNameFile, bool aUserFile)
		{
			string NameFile = aNameFile + SUFFIX_QUICK;
			if (aUserFile == false)
			{
				return LoadDataFromFile(GetGlobalPath(PATH_FOLDER_BASE, NameFile), m_DicDatasGlobal[PATH_FOLDER_BASE + NameFile]);
			}
			if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
			{
				return LoadDataFromFile(GetUserPath(PATH_FOLDER_BASE, NameFile), m_DicDatasUser[PATH_FOLDER_BASE + NameFile]);
			}
			MLog.Warn(("ProfileManager: ProfileManager.Instance.CurrentUser == null"));
			return ELoadResult.CurrentUserNotSelected;
		}
		#endregion

		#region SaveMethods
		public ESaveResult SaveDataToFile(string aNameFile, bool aUserFile)
		{
			string NameFile = aNameFile + SUFFIX_QUICK;
			if (aUserFile == false)
			{
				return SaveDataToFile(GetGlobalPath(PATH_FOLDER_BASE, NameFile), m_DicDatasGlobal[PATH_FOLDER_BASE + NameFile]);
			}
			if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
			{
				return SaveDataToFile(GetUserPath(PATH_FOLDER_BASE, NameFile), m_DicDatasUser[PATH_FOLDER_BASE + NameFile]);
			}
			MLog.Warn(("ProfileManager: ProfileManager.Instance.CurrentUser == null"));
			return ESaveResult.CurrentUserNotSelected;
		}
		#endregion
		public void ResetDataFile(string aNameFile, bool aUserFile)
		{
			string NameFile = aNameFile + SUFFIX_QUICK;
			if (aUserFile == false)
			{
				ResetDataFile(PATH_FOLDER_BASE + NameFile, m_DicDatasGlobal[PATH_FOLDER_BASE + NameFile]);
			}
			else if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
			{
				ResetDataFile(PATH_FOLDER_BASE + NameFile, m_DicDatasUser[PATH_FOLDER_BASE + NameFile]);
			}
		}
		public EDeleteResult DeleteFile(string aFileName, bool aUserFile)
		{
			string filename = aFileName + SUFFIX_QUICK;
			return InternalDeleteFile(PATH_FOLDER_BASE, filename, aUserFile);
		}
		public EFileExistsResult FileExists(string aFileName, bool aUserFile)
		{
			string filename = aFileName + SUFFIX_QUICK;
			return InternalFileExists(PATH_FOLDER_BASE, filename, aUserFile);
		}
		#endregion
	}
}
