/*
 * Keeps two persisted maps, RData to bundle key and bundle key to BundleInfos, fills them from a
 * server config, downloads bundles into a Temp folder and installs them, and opens bundles on
 * demand with reference counts and timed holds. LoadConfig must run before CheckForUpdates or
 * UpdateRData, which fetch the config and either stage changed bundles for UpdateAllBundle or
 * write their infos straight into the maps. A batch moves files out of Temp, marks entries Valid
 * and saves through ProfileManager only if every bundle succeeded. Update coroutines share one
 * download slot and run in the order they were started.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

using ObreVik;
using UnityEngine;

using Debug = BelmeZa.Debug;
using Object = UnityEngine.Object;

namespace BelmeZa
{
	[AllalorManager]
	public partial class ResourcesLoader : MonoSingleton<ResourcesLoader>
	{
		/// <summary>
		/// Assigned in Init; every logging call below expects Init to have run first.
		/// </summary>
		[CanBeNull] private static InternalLogWrapper s_Log;

		public enum AssetBundleError
		{
			DownloadFailed = 0,
			ParsingBinaryFailed = 1,
			NotEnoughDiskSpace = 2,
			WritingAssetBundleFailed = 3,
			OpenAssetBundleFailed = 4,
			DeprecatedApplication = 5,
			MD5NotMatching = 6,
			AddingError = 7,
			ConfigurationLoading = 8,
			CheckIntegrityFailed = 9,
		};

		/// <summary>
		/// Appended to a bundle key to form the key of the separate streamed-scene entry in
		/// _bundlesInfo, e.g. key "levels" gives "levels_StreamedScene".
		/// </summary>
		private const string			s_StreamedSceneTag = "_StreamedScene";

		//Save Version
		private const int			SERIALIZE_VERSION = 1;

		//Editor public variables
		public RData m_DefaultSettings;
		/// <summary>
		/// Seconds a bundle opened by LoadDataFromBundle stays loaded after its last use;
		/// CloseBundleForTime counts this down.
		/// </summary>
		public float m_DefaultOpenTimer = 10f;

		//Internal variables
		protected AssetBundleSettings m_CurrentSettings;

#pragma warning disable 618
		/// <summary>
		/// Version of the bundle set last installed through staged content; FinalizeUpdate sets it
		/// and BundleSave persists it.
		/// </summary>
		protected int m_BundleVersion;
#pragma warning restore 618

		protected string m_DirectoryOutput = string.Empty;
		protected string m_DirectoryTmpOutput = string.Empty;
		/// <summary>
		/// Root URL of the last config that parsed; while m_ForceConfigDownload is false, a check
		/// against the same root is skipped.
		/// </summary>
		protected string m_LastBundleReadPath = string.Empty;

		/// <summary>
		/// Streamed scenes get a second entry under key + s_StreamedSceneTag. The Valid flag of an
		/// entry is what IsAvailable, OpenBundle and IsBundleAvailable rely on, and FinalizeUpdate
		/// sets it once the files are moved into place.
		/// </summary>
		private Dictionary<string, BundleInfos> _bundlesInfo = new Dictionary<string, BundleInfos>();	// key : Path to the bundle
		/// <summary>
		/// Any RData present here is served from a bundle instead of Resources;
		/// UpdateResourcesInfos rewrites it per bundle and PreLoadAllBundle_Internal rebuilds it
		/// whole.
		/// </summary>
		private Dictionary<RData, string> _resourcesInfos = new Dictionary<RData, string>();			// key : Resource, value : Path to the bundle

		/// <summary>
		/// One reference-counted handle per bundle key: OpenBundle raises m_Request and CloseBundle
		/// lowers it.
		/// </summary>
		private readonly Dictionary<string, OpenedBundle> _openedBundles = new Dictionary<string, OpenedBundle>();
		/// <summary>
		/// Seconds left on a timed hold; while a key is present here, CloseBundle leaves the bundle
		/// loaded even when its count reaches zero.
		/// </summary>
		private readonly Dictionary<string, float> _openedBundlesTimer = new Dictionary<string, float>();

		private InternalLoader	m_Loader;

		/// <summary>
		/// Pending update built by ReadNewConfig or LoadBundle; UpdateAllBundle runs it, and
		/// UpdateSize and DownloadProgress read from it.
		/// </summary>
		private AssetbundleUpdateContent _oldUpdateWayContent;

		protected IAssetBundleWriter m_FileWriter;

		/// <summary>
		/// Non-null while an update coroutine holds the download slot; each update clears it on
		/// exit so the next queued routine can start.
		/// </summary>
		private Coroutine _curentDownloadCoroutine;

		/// <summary>
		/// Update routines in start order, each tagged with an ID; only the routine at the head may
		/// take the slot.
		/// </summary>
		private readonly Queue<PendingRoutine> _pendingRoutines = new Queue<PendingRoutine>();

		public bool m_ForceConfigDownload = true;
		/// <summary>
		/// Set by LoadConfig; CheckForUpdates_Internal refuses to run until it is true, so the
		/// saved maps are loaded before server data is merged into them.
		/// </summary>
		private bool _configLoaded;

		/// <summary>
		/// Static, so listeners are shared by every instance and are invoked through the public
		/// event wrappers declared further down.
		/// </summary>
		private static event Action<AssetBundleError, string, string>	s_OnAssetBundleError;
		private static event Action										s_OnCheckForUpdatesDone;
		private static event Action										s_OnBundleUpdateBegin;
		private static event Action										s_OnBundleUpdateEnd;
		private static event Action										s_OnBundleLoadEnd;

		#region Deprecated

		/// <summary>
		/// The members in this region forward to the InternalLoader created in Init, so they
		/// require Init to have run.
		/// </summary>
		[Obsolete("This method has been moved to an internal class. Use Rdata.target instead")]
		public Object GetResources(RData a_RData)
		{
			return m_Loader.GetResources(a_RData);
		}

		[Obsolete("This method has been moved to an internal class. Use Rdata.Load instead")]
		public IEnumerator LoadResources(RData a_RData)
		{
			return m_Loader.LoadResources(a_RData);
		}


		/// <summary>
		/// Opens the bundle with a timed hold, waits for it, and yields the loaded asset as its
		/// last value. The final CloseBundle balances the request that OpenBundle added, while the
		/// timer keeps the bundle loaded for m_DefaultOpenTimer more seconds. On a WWW error the
		/// coroutine closes the bundle and ends without yielding an asset.
		/// </summary>
		private IEnumerator LoadDataFromBundle(RData a_Data)
		{
			WWW bundle = OpenBundleForTime(_resourcesInfos[a_Data], m_DefaultOpenTimer);

			if(bundle != null)
			{
				yield return bundle;

				if(!string.IsNullOrEmpty(bundle.error))
				{
					CloseBundle(_resourcesInfos[a_Data]);

					yield break;
				}

				yield return bundle.assetBundle.LoadAsset(a_Data.AssetBundleName, a_Data.type);
			}
			
			CloseBundle(_resourcesInfos[a_Data]);
		}

		/// <summary>
		/// A synchronous load only works when the bundle is already in _openedBundles and its WWW
		/// has finished. In that case OpenBundle just raises the request count, and the CloseBundle
		/// that follows takes it back again. Otherwise the method logs and returns null.
		/// </summary>
		private Object GetDataFromBundle(RData a_Data)
		{
			if(_openedBundles.ContainsKey(_resourcesInfos[a_Data]))
			{
				WWW b = OpenBundle(_resourcesInfos[a_Data], _bundlesInfo[_resourcesInfos[a_Data]].m_Version);

				if(b.isDone && string.IsNullOrEmpty(b.error))
				{
					Object returnResource = b.assetBundle.LoadAsset(a_Data.AssetBundleName, a_Data.type);
					
					CloseBundle(_resourcesInfos[a_Data]);
					
					return returnResource;
				}

				CloseBundle(_resourcesInfos[a_Data]);
			}

			s_Log.Error("You are trying to .target a resources in an AssetBundle without having the assetbundle opened before or the resources in the caching system." +
					"\nTry to use .Load() on your RData before the .target or keep your assetbundle open with ResourcesLoader.Instance.OpenBundle()" + 
					"\nResource : " + a_Data + 
					"\nassetbundle : " + _resourcesInfos[a_Data]);

			return null;
		}

		#endregion

		#region Getters

		//Getter
		public bool LocalConfigExist
		{
			get
			{
				// True once any bundle info has been loaded from the save or merged from a config.
				return _bundlesInfo.Count > 0;
			}
		}

		//Getters
		public bool AssetBundleReady
		{
			get
			{
				// True once at least one RData maps to a bundle key.
				return _resourcesInfos.Count > 0;
			}
		}

		//Getter
		public int UpdateSize
		{
			get
			{
				if (_oldUpdateWayContent == null)
					return 0;
				return _oldUpdateWayContent.m_UpdateSize;
			}
		}

		public float DownloadProgress
		{
			get
			{
				if (_oldUpdateWayContent == null)
					return 0;
				// Fraction of the estimated bytes done, e.g. 300 of 1200 gives 0.25; with both
				// values at 0 the float division gives NaN rather than throwing.
				return ((float)_oldUpdateWayContent.m_DownloadProgress ) / ((float)_oldUpdateWayContent.m_UpdateSize);
			}
		}
		public int	AssetBundleVersion
		{
			get
			{
				return m_BundleVersion;
			}
		}

		#endregion

		#region AllalorManager Interface
		/// <summary>
		/// Adds the InternalLoader to this GameObject so its coroutines run there, and registers it
		/// with Data. It then picks the file writer and output folders, and registers the save,
		/// load and reset callbacks with ProfileManager under this type's name. InitFileWriter must
		/// run before any download because it sets both output directories.
		/// </summary>
		protected override void Init()
		{
			s_Log		= Debug.GetInternalLogger(Debug.GenerateLoggerName(typeof(ResourcesLoader), string.Empty));

			m_Loader	= gameObject.AddComponent<InternalLoader>();
			
			m_Loader.Init(this);
			
			Data.RegisterDataLoader(m_Loader);

			InitFileWriter();

			//Save manager
			ProfileManager.InstanceQuick.Register(GetType().Name, BundleLoad, BundleSave, BundleReset, SERIALIZE_VERSION, false, false);
		}

		protected override void OnDestroy()
		{
			// Undoes both registrations made in Init before the base cleanup runs.
			ProfileManager.InstanceQuick.Unregister(GetType().Name, false);
			
			Data.UnRegisterDataLoader(m_Loader);
			
			base.OnDestroy();
		}

		#endregion

		#region Serializer Interface
		/// <summary>
		/// Replaces both maps with empty ones; m_BundleVersion and m_LastBundleReadPath keep their
		/// values.
		/// </summary>
		private void BundleReset()
		{
			_bundlesInfo = new Dictionary<string, BundleInfos>();
			_resourcesInfos = new Dictionary<RData, string>();
		}

		/// <summary>
		/// Writes the version, the last read path, the bundle map and then the resource map;
		/// BundleLoad version 1 must read them in exactly this order.
		/// </summary>
		private void BundleSave(BinaryWriter aOutStrm)
		{
#pragma warning disable 618
			OptimizedSerialization.OptzSerializer<int>.Write(aOutStrm, m_BundleVersion);
			OptimizedSerialization.OptzSerializer<string>.Write(aOutStrm, m_LastBundleReadPath);
#pragma warning restore 618

			OptimizedSerialization.OptzSerializerClassValue<Dictionary<string, BundleInfos>, string, BundleInfos>.Write(aOutStrm, _bundlesInfo);
			OptimizedSerialization.OptzSerializerClassKey<Dictionary<RData, string>, RData, string>.Write(aOutStrm, _resourcesInfos);
		}

		/// <summary>
		/// Version-0 data has no last read path, so only the version-1 branch reads one. Both
		/// branches re-register every loaded RData in RDataDictionary. Any other version leaves the
		/// current state untouched.
		/// </summary>
		private void BundleLoad(BinaryReader aInStrm, int aVersion)
		{
			if (aVersion == 0)
			{
#pragma warning disable 618
				OptimizedSerialization.OptzSerializer<int>.Read(aInStrm, out m_BundleVersion);
#pragma warning restore 618

				_bundlesInfo = new Dictionary<string, BundleInfos>();
				OptimizedSerialization.OptzSerializerClassValue<Dictionary<string, BundleInfos>, string, BundleInfos>.Read(aInStrm, out _bundlesInfo);

				_resourcesInfos = new Dictionary<RData, string>();
				OptimizedSerialization.OptzSerializerClassKey<Dictionary<RData, string>, RData, string>.Read(aInStrm, out _resourcesInfos);

				//Update static dictionary for old save);
				foreach (RData data in _resourcesInfos.Keys)
				{
					// Registers each restored RData's GUID with its path, name and type in
					// RDataDictionary.
					RDataDictionary.AddValue(data.GUID, new RDataValue(data.path, data.name, data.type));
				}
			}
			else if (aVersion == 1)
			{
				// Bundle version
#pragma warning disable 618
				OptimizedSerialization.OptzSerializer<int>.Read(aInStrm, out m_BundleVersion);
				OptimizedSerialization.OptzSerializer<string>.Read(aInStrm, out m_LastBundleReadPath);
#pragma warning restore 618

				_bundlesInfo = new Dictionary<string, BundleInfos>();
				OptimizedSerialization.OptzSerializerClassValue<Dictionary<string, BundleInfos>, string, BundleInfos>.Read(aInStrm, out _bundlesInfo);

				_resourcesInfos = new Dictionary<RData, string>();
				OptimizedSerialization.OptzSerializerClassKey<Dictionary<RData, string>, RData, string>.Read(aInStrm, out _resourcesInfos);

				//Update static dictionary for old save);
				foreach (RData data in _resourcesInfos.Keys)
				{
					RDataDictionary.AddValue(data.GUID, new RDataValue(data.path, data.name, data.type));
				}
			}
		}
		#endregion

		//Some init
		protected virtual void InitFileWriter()
		{
			// Web player builds get AssetBundleWebWriter and every other platform gets
			// AssetBundleWriter; both folders sit under persistentDataPath, with Temp inside
			// SavedAssets.
			if (Application.isWebPlayer)
			{
				m_FileWriter = new AssetBundleWebWriter();
			}
			else
			{
				m_FileWriter = new AssetBundleWriter();
			}

			m_DirectoryOutput = string.Format("{0}/SavedAssets", Application.persistentDataPath);
			m_DirectoryTmpOutput = string.Format("{0}/SavedAssets/Temp", Application.persistentDataPath);
		}

		#region Public Interface

		/// <summary> Load the bundle config from a file </summary>
		public void LoadConfig()
		{
			// Reads this type's saved data through ProfileManager, with which BundleLoad was
			// registered in Init, then lifts the guard in CheckForUpdates_Internal.
			ProfileManager.InstanceQuick.LoadDataFromFile(GetType().Name, false);
			_configLoaded = true;
		}

		/// <summary> Check if there is any updated bundles from the server </summary>
		public Coroutine CheckForUpdates(RData aSettings)
		{
			return CheckForUpdates(aSettings.target as AssetBundleSettings);
		}

		/// <summary> Check if there is any updated bundles from the server </summary>
		public Coroutine CheckForUpdates(AssetBundleSettings aSettings)
		{
			m_CurrentSettings = aSettings;
			return CheckForUpdates();
		}

		/// <summary> Check if there is any updated bundles from the server </summary>
		public Coroutine CheckForUpdates()
		{
			// Falls back to m_DefaultSettings only when no settings were set earlier; later calls
			// reuse the last settings given.
			if (m_CurrentSettings == null)
				m_CurrentSettings = m_DefaultSettings.target as AssetBundleSettings;

			// false: changed bundles are staged for UpdateAllBundle instead of being written into
			// the maps.
			return StartCoroutine(CheckForUpdates_Internal(false));
		}

		public Coroutine UpdateAllBundle()
		{
			// Returns null when no check has staged content. Resetting the progress to 0 lets the
			// same staged content run again, for example after a batch stopped on a failure.
			if (_oldUpdateWayContent == null)
				return null;
			_oldUpdateWayContent.m_DownloadProgress = 0;
			return StartUpdateAllBundle_Internal(_oldUpdateWayContent);
		}

		/// <summary> Check if there is any updated bundles from the server </summary>
		public Coroutine UpdateRData(RData aSettings)
		{
			return UpdateRData(aSettings.target as AssetBundleSettings);
		}

		/// <summary> Check if there is any updated bundles from the server </summary>
		public Coroutine UpdateRData(AssetBundleSettings aSettings)
		{
			m_CurrentSettings = aSettings;
			return UpdateRData();
		}

		/// <summary> Check if there is any updated bundles from the server </summary>
		public Coroutine UpdateRData()
		{
			// true: ReadNewConfig writes changed bundle infos straight into the maps and saves
			// them instead of staging a download. Unlike CheckForUpdates(), this overload does not
			// fall back to m_DefaultSettings.
			return StartCoroutine(CheckForUpdates_Internal(true));
		}

		/// <summary>
		/// The early exits and the normal end each fire OnCheckForUpdatesDone once, so listeners
		/// hear back even when nothing was fetched.
		/// </summary>
		private IEnumerator		CheckForUpdates_Internal(bool updateRDataEntry)
		{
			if (!_configLoaded)
			{
				LogAssetBundleError(AssetBundleError.ConfigurationLoading, string.Empty, "You have to call LoadConfig before any server access or your local configuration will be corrupted !");
				if (s_OnCheckForUpdatesDone != null)
					s_OnCheckForUpdatesDone();

				yield break;
			}

			// Skips the fetch when forcing is off and this root was already read, e.g. a second
			// check against the same server.
			if (!m_ForceConfigDownload && m_LastBundleReadPath == m_CurrentSettings.m_AssetsBundleRoot)
			{
				if (s_OnCheckForUpdatesDone != null)
					s_OnCheckForUpdatesDone();

				yield break;
			}

			// The config URL joins root and name with no separator added.
			using (WWW config = new WWW(m_CurrentSettings.m_AssetsBundleRoot + m_CurrentSettings.m_AssetsBundleName))
			{
				yield return config;

				if (string.IsNullOrEmpty(config.error) && config.bytes != null)
				{
					AssetBundleData newConfig = AssetBundleData.FromBytes(config.bytes);

					if (newConfig != null)
					{
						// Recorded only after a parse succeeds, so a failed download does not
						// suppress the next check.
						m_LastBundleReadPath = m_CurrentSettings.m_AssetsBundleRoot;
						ReadNewConfig(newConfig, !updateRDataEntry);
					}
					else
					{
						LogAssetBundleError(AssetBundleError.ParsingBinaryFailed, config.url, "Error parsing binary file");
					}
				}
				else
				{
					LogAssetBundleError(AssetBundleError.DownloadFailed, config.url, config.error);
				}
			}

			if (s_OnCheckForUpdatesDone != null)
				s_OnCheckForUpdatesDone();
		}

		private Coroutine StartUpdateAllBundle_Internal(AssetbundleUpdateContent a_AssetbundleUpdate)
		{
			// The hash of the start time becomes the routine's queue ID. The routine is enqueued
			// only after StartCoroutineAdvanced has run its first step, which finds no matching
			// head yet and yields, so the routine takes its slot on a later frame.
			int hash = Time.realtimeSinceStartup.GetHashCode();
			Coroutine routine = this.StartCoroutineAdvanced(UpdateAllBundle_Internal(hash, a_AssetbundleUpdate));

			_pendingRoutines.Enqueue(new PendingRoutine(hash, routine));

			return routine;
		}

		private IEnumerator		UpdateAllBundle_Internal(int a_Hash, AssetbundleUpdateContent a_AssetbundleUpdate)
		{
			while(true)
			{
				// Waits frame by frame until no download is running and this routine's ID heads
				// the queue, so updates run one at a time in start order.
				if(_curentDownloadCoroutine == null && _pendingRoutines.Count > 0 && _pendingRoutines.Peek().m_RoutineID == a_Hash)
				{
					PendingRoutine routine = _pendingRoutines.Dequeue();
					_curentDownloadCoroutine = routine.m_Routine;
					break;
				}

				yield return null;
			}

			if (s_OnBundleUpdateBegin != null)
				s_OnBundleUpdateBegin();

			// Checks free space against the whole estimated size before touching any file; on
			// failure it fires the end event and frees the slot.
			if (!ObreVik.CurrentDevice.HasStorageFreeSpace(a_AssetbundleUpdate.m_UpdateSize))
			{
				LogAssetBundleError(AssetBundleError.NotEnoughDiskSpace, a_AssetbundleUpdate.m_BundleVersionToUpdate.ToString(), "Unable to download an update because there is not enough available space on disk.");
				if (s_OnBundleUpdateEnd != null)
					s_OnBundleUpdateEnd();
				_curentDownloadCoroutine = null;
				yield break;
			}

			bool failed = false;

			foreach (KeyValuePair<string, BundleInfos> bundle in a_AssetbundleUpdate.m_BundlesInfoToUpdate)
			{
				// A bundle is skipped when it has no MD5 or is already Valid locally, and in
				// addition it either has no streamed scene or its scene entry is already Valid.
				if (string.IsNullOrEmpty(bundle.Value.m_MD5) || (_bundlesInfo.ContainsKey(bundle.Key) && _bundlesInfo[bundle.Key].Valid))
				{
					if (!bundle.Value.m_LinkedToStreamedScene || (_bundlesInfo.ContainsKey(bundle.Key + s_StreamedSceneTag) && _bundlesInfo[bundle.Key + s_StreamedSceneTag].Valid))
						continue;
				}
				
				string fullPath = GetAssetBundleTempDiskPosition(bundle.Value.m_Path);
				WWW download = null;
				
				// A file left in Temp by an earlier attempt is reused when its MD5 matches, so an
				// interrupted update does not fetch finished bundles again.
				if (!Application.isWebPlayer && ObreVik.IO.File.Exists(fullPath) && MD5Hash.CompareHashToFile(bundle.Value.m_MD5, fullPath))
				{
					download = new WWW("file:///" + fullPath);
				}

				// With an empty MD5 nothing is fetched here; only the streamed-scene part below
				// can run.
				if (download == null && !string.IsNullOrEmpty(bundle.Value.m_MD5))
				{
					string rootPath = m_CurrentSettings.m_AssetsBundleRoot.Substring(0, m_CurrentSettings.m_AssetsBundleRoot.LastIndexOf("/"));
					rootPath = rootPath.Substring(0, rootPath.LastIndexOf("/"));
					
					if (Application.isWebPlayer)
						download = WWW.LoadFromCacheOrDownload(rootPath + "/V" + bundle.Value.m_Version + "/" + bundle.Value.m_Path.ToLower(), bundle.Value.m_Version);
					else
						download = new WWW(rootPath + "/V" + bundle.Value.m_Version + "/" + bundle.Value.m_Path.ToLower());
				}
				
				int downloadProgress = a_AssetbundleUpdate.m_DownloadProgress;
				
				if (download != null)
				{
					while (!download.isDone && string.IsNullOrEmpty(download.error))
					{
						a_AssetbundleUpdate.m_DownloadProgress = Mathf.CeilToInt(downloadProgress + download.progress * bundle.Value.m_Size);
						yield return null;
					}
					
					a_AssetbundleUpdate.m_DownloadProgress = downloadProgress + bundle.Value.m_Size;
					
					if (!string.IsNullOrEmpty(download.error))
					{
						LogAssetBundleError(AssetBundleError.DownloadFailed, download.url, download.error);
						failed = true;
					}
					else
					{
						// Reading assetBundle makes Unity decode the data; an exception here marks
						// the bytes as not a usable bundle.
						try
						{
							AssetBundle dummyBundle = download.assetBundle;
						}
						catch (Exception)
						{
							LogAssetBundleError(AssetBundleError.DownloadFailed, download.url, download.error);
							failed = true;
						}
					}

					if (!failed)
					{
						if (!SaveBundleOnDisk(download, fullPath))
						{
							s_Log.Warn("Failed : " + bundle.Key);
							failed = true;
						}
						else
						{
							// Unload(false) frees the decoded bundle but keeps objects already
							// loaded from it; the bytes are already written to Temp.
							download.assetBundle.Unload(false);
						}
					}

					download.Dispose();
				}
				
				// The scene file sits beside the bundle with .unity3d in place of .assetbundle,
				// both in Temp and on the server under root + "../V" + version.
				if (bundle.Value.m_LinkedToStreamedScene)
				{
					string streamingTemporaryPath = GetAssetBundleTempDiskPosition(bundle.Value.m_Path).Replace(".assetbundle", ".unity3d");
					WWW streamedScene = null;

					if (!Application.isWebPlayer && ObreVik.IO.File.Exists(streamingTemporaryPath))
					{
						using (Stream data = ObreVik.IO.File.OpenRead(streamingTemporaryPath))
						{
							using (BinaryReader stream = new BinaryReader(data))
							{
								string h = MD5Hash.GetHash(stream.ReadBytes((int)data.Length));

								if (h == bundle.Value.m_MD5)
									streamedScene = new WWW("file:///" + streamingTemporaryPath);
							}
						}
					}

					if (streamedScene == null)
					{
						if (Application.isWebPlayer)
							streamedScene = WWW.LoadFromCacheOrDownload(m_CurrentSettings.m_AssetsBundleRoot + "../V" + bundle.Value.m_Version + "/" + bundle.Value.m_Path.Replace(".assetbundle", ".unity3d"), bundle.Value.m_Version);
						else
							streamedScene = new WWW(m_CurrentSettings.m_AssetsBundleRoot + "../V" + bundle.Value.m_Version + "/" + bundle.Value.m_Path.Replace(".assetbundle", ".unity3d"));
					}

					downloadProgress = a_AssetbundleUpdate.m_DownloadProgress;

					// This wait ends only on isDone, so any error is read after the request
					// completes.
					while (!streamedScene.isDone)
					{
						a_AssetbundleUpdate.m_DownloadProgress = Mathf.CeilToInt(downloadProgress + streamedScene.progress * bundle.Value.m_StreamedSceneSize);
						yield return null;
					}

					a_AssetbundleUpdate.m_DownloadProgress = downloadProgress + bundle.Value.m_StreamedSceneSize;

					if (!string.IsNullOrEmpty(streamedScene.error))
					{
						LogAssetBundleError(AssetBundleError.DownloadFailed, streamedScene.url, streamedScene.error);
						failed = true;
					}
					else if (!Application.isWebPlayer && !SaveWWWOnDisk(streamedScene.bytes, streamedScene.url, streamingTemporaryPath))
					{
						s_Log.Warn("Failed : " + streamingTemporaryPath);
						failed = true;
					}

					streamedScene.Dispose();
				}

				// The first failure stops the batch and nothing is moved out of Temp; the staged
				// content is kept, so UpdateAllBundle can run it again.
				if (failed)
					break;
			}
			
			if(!failed)
				FinalizeUpdate(a_AssetbundleUpdate);

			// Fires whether or not the batch failed, and only after FinalizeUpdate has saved on
			// success.
			if (s_OnBundleUpdateEnd != null)
				s_OnBundleUpdateEnd();

			_curentDownloadCoroutine = null;
		}

		/// <summary>
		/// Rejects the whole config when its minimum app version is above the current one.
		/// Otherwise each bundle that passes the include filter and needs an update is either
		/// staged or written into the maps. Removed bundles are dropped, and the maps saved, only
		/// in the direct-write mode; staged content leaves removal to FinalizeUpdate.
		/// </summary>
		private void			ReadNewConfig(AssetBundleData newConfig, bool addToUpdate)
		{
			if (newConfig.m_MinimumAppVersion <= m_CurrentSettings.mAppVersion)
			{
				if (addToUpdate)
				{
					// A fresh staging object replaces any earlier one, so a new check discards a
					// previous pending update and its progress.
					_oldUpdateWayContent = new AssetbundleUpdateContent() {
						m_UpdateSize = 0,
						m_BundleVersionToUpdate = newConfig.m_BundleVersion,
						m_BundlesInfoToRemove = newConfig.m_RemovedBundles,
					};
				}

				for (int i = 0; i < newConfig.m_AssetBundleInfos.Count; ++i)
				{
					BundleInfos bundleInfo = newConfig.m_AssetBundleInfos[i];
					string bundleKey = bundleInfo.GetKeyName();
					bool shouldGetBundle = ShouldWeGetThisBundle(bundleKey);

					if (shouldGetBundle && ShouldWeUpdateThisBundle(bundleKey, bundleInfo))
					{
						if (addToUpdate)
							AddBundleToUpdate(bundleKey, bundleInfo);
						else
							UpdateBundleInfos(bundleKey, bundleInfo);
					}
				}

				if (!addToUpdate)
				{
					RemoveBundles(newConfig.m_RemovedBundles);
					ProfileManager.InstanceQuick.SaveDataToFile(GetType().Name, false);
				}
			}
			else
			{
				LogAssetBundleError(AssetBundleError.DeprecatedApplication, m_CurrentSettings.m_AssetsBundleRoot + "/" + m_CurrentSettings.m_AssetsBundleName,
							  "Minimum app version is " + newConfig.m_MinimumAppVersion + " while current app is at version " + m_CurrentSettings.mAppVersion);
			}
		}

		/// <summary>
		/// Deletes the info entry and then every RData pointing at that key; the files on disk are
		/// deleted only when at least one RData referenced the bundle.
		/// </summary>
		public void RemoveBundles(List<string> aResourcesInfosToUpdate)
		{
			foreach (string currentBundleToUpdate in aResourcesInfosToUpdate)
			{
				_bundlesInfo.Remove(currentBundleToUpdate);

				if (_resourcesInfos.ContainsValue(currentBundleToUpdate))
				{
					List<RData> tmpKeysRemoveList = new List<RData>();

					foreach (KeyValuePair<RData, string> kvp in _resourcesInfos)
					{
						if (kvp.Value == currentBundleToUpdate)
							tmpKeysRemoveList.Add(kvp.Key);
					}

					foreach (RData key in tmpKeysRemoveList)
					{
						_resourcesInfos.Remove(key);
					}

					RemoveBundleFromDisk(currentBundleToUpdate);
				}
			}
		}

		public void RemoveBundles(params string[] aResourcesInfosToUpdate)
		{
			RemoveBundles(new List<string>(aResourcesInfosToUpdate));
		}

		protected virtual void	RemoveBundleFromDisk(string a_BundlePath)
		{
			// Deletes the bundle's final file and its .unity3d sibling; Temp copies are left in
			// place.
			m_FileWriter.Delete(GetAssetBundleDiskPosition(a_BundlePath));
			m_FileWriter.Delete(GetAssetBundleDiskPosition(a_BundlePath).Replace(".assetbundle", ".unity3d"));
		}

		/// <summary>
		/// Writes server infos without downloading anything. RData mappings are refreshed first,
		/// and a scene-linked bundle also gets its scene entry replaced. An existing key is marked
		/// invalid when the server version is higher; otherwise the incoming info's own Valid flag
		/// is kept. A new key always starts invalid, so IsAvailable reports it unavailable until
		/// LoadBundle or DownloadBundles installs it.
		/// </summary>
		private void			UpdateBundleInfos(string aBundleKey, BundleInfos bundleInfo)
		{
			UpdateResourcesInfos(aBundleKey, bundleInfo);

			if (bundleInfo.m_LinkedToStreamedScene)
			{
				BundleInfos sceneInfo = new BundleInfos(
					bundleInfo.m_Path.Replace(".assetbundle", ".unity3d"), 
					bundleInfo.m_Version, 
					bundleInfo.m_StreamedSceneSize,
					bundleInfo.m_SceneMD5, 
					false);

				if (_bundlesInfo.ContainsKey(aBundleKey + s_StreamedSceneTag))
					_bundlesInfo[aBundleKey + s_StreamedSceneTag] = sceneInfo;
				else
					_bundlesInfo.Add(aBundleKey + s_StreamedSceneTag, sceneInfo);
			}

			if (_bundlesInfo.ContainsKey(aBundleKey))
			{
				if (_bundlesInfo[aBundleKey].m_Version < bundleInfo.m_Version)
					bundleInfo.Valid = false;

				_bundlesInfo[aBundleKey] = bundleInfo;
			}
			else
			{
				bundleInfo.Valid = false;
				_bundlesInfo.Add(aBundleKey, bundleInfo);
			}
		}

		/// <summary>
		/// Makes the set of RData mapped to aBundleKey equal to the bundle's m_BundleData. Listed
		/// entries are added or repointed to this key, and entries that pointed here but are no
		/// longer listed are removed. For example, old {A,B} and new {B,C} repoint B, add C and
		/// remove A. An RData that moves from another bundle is simply repointed.
		/// </summary>
		private void			UpdateResourcesInfos(string aBundleKey, BundleInfos bundleInfo)
		{
			List<RData> tmpKeysRemoveList = new List<RData>();

			foreach (KeyValuePair<RData, string> kvp in _resourcesInfos)
			{
				if (kvp.Value == aBundleKey)
					tmpKeysRemoveList.Add(kvp.Key);
			}

			foreach (BundleData subData in bundleInfo.m_BundleData)
			{
				if (!_resourcesInfos.ContainsKey(subData.m_RData))
				{
					_resourcesInfos.Add(subData.m_RData, aBundleKey);

					RDataAddResult result = RDataDictionary.AddValue(subData.m_RData.GUID, new RDataValue(subData.m_RData.path, subData.m_RData.name, subData.m_RData.type));

					// Only RDataAddResult.UnknownError is reported; every other result is accepted
					// silently.
					if (result == RDataAddResult.UnknownError)
						LogAssetBundleError(AssetBundleError.AddingError, m_CurrentSettings.m_AssetsBundleRoot + "/" + m_CurrentSettings.m_AssetsBundleName, "An error occured while adding a value to the RDataDictionary");
				}
				else
				{
					_resourcesInfos[subData.m_RData] = aBundleKey;
				}

				if (tmpKeysRemoveList.Contains(subData.m_RData))
					tmpKeysRemoveList.Remove(subData.m_RData);
			}

			foreach (RData key in tmpKeysRemoveList)
			{
				_resourcesInfos.Remove(key);
			}
		}

		private void			AddBundleToUpdate(string aBundleKey, BundleInfos bundleInfo)
		{
			// Dictionary.Add throws when the key is already staged, which is why LoadBundle checks
			// ContainsKey first. The size estimate includes the scene, e.g. 400 + 600 adds 1000.
			_oldUpdateWayContent.m_BundlesInfoToUpdate.Add(aBundleKey, bundleInfo);
			_oldUpdateWayContent.m_UpdateSize += bundleInfo.m_Size + bundleInfo.m_StreamedSceneSize;
		}

		protected virtual string	GetAssetBundleDiskPosition(string bundlePath)
		{
			// Flattens the bundle path into a single file name, e.g. "ui/menu.assetbundle" becomes
			// SavedAssets/ui_menu.assetbundle.
			return  string.Format("{0}/{1}", m_DirectoryOutput, bundlePath.Replace("/", "_"));
		}

		protected virtual string	GetAssetBundleTempDiskPosition(string bundlePath)
		{
			return  string.Format("{0}/{1}", m_DirectoryTmpOutput, bundlePath.Replace("/", "_"));
		}

		/// <summary> True if we want to download this bundle. </summary>
		private bool ShouldWeGetThisBundle(string aBundleKey)
		{
			// An empty include list accepts every bundle. Otherwise the key must match at least
			// one pattern as a regular expression, and partial matches count because Regex.IsMatch
			// is not anchored.
			if (m_CurrentSettings.m_IncludedAssetbundles.Count > 0)
			{
				for (int j = 0; j < m_CurrentSettings.m_IncludedAssetbundles.Count; ++j)
				{
					if (Regex.IsMatch(aBundleKey, m_CurrentSettings.m_IncludedAssetbundles[j]))
					{
						return true;
					}
				}
				return false;
			}
			return true;
		}

		/// <summary> Return true if you need to update this bundle. </summary>
		private bool ShouldWeUpdateThisBundle(string aBundleKey, BundleInfos bundleInfo)
		{
			// If the resource is not yet in our cache system, Insert it.
			if (!IsBundleAvailable(aBundleKey))
				return true;

			// If the version of server if higher than the local version, insert it;
			if (_bundlesInfo[aBundleKey].m_Version < bundleInfo.m_Version)
			{
				return true;
			}

			// We do not check this on webplayer, because the cache system take care of it according to the versionning of the assetbundle
			if (!Application.isWebPlayer
				&& _bundlesInfo[aBundleKey].m_Version == bundleInfo.m_Version && !string.IsNullOrEmpty(bundleInfo.m_MD5))
			{
				// At equal versions, a different hash means the server content changed. This
				// return also skips the streamed-scene check below.
				return _bundlesInfo[aBundleKey].m_MD5 != bundleInfo.m_MD5;
			}

			// Reached only when the MD5 comparison above did not return, e.g. on the web player,
			// when the server gives no MD5, or when the server version is lower; a missing scene
			// entry forces an update.
			if (bundleInfo.m_LinkedToStreamedScene)
			{
				aBundleKey += s_StreamedSceneTag;
				if (!_bundlesInfo.ContainsKey(aBundleKey))
				{
					return true;
				}
				if (!Application.isWebPlayer)
				{
					// Compares the scene hashes; on the web player an existing scene entry is
					// enough.
					return (bundleInfo.m_SceneMD5 != _bundlesInfo[aBundleKey].m_SceneMD5);
				}
			}

			return false;
		}

		/// <summary> Asking a specific RData target to be case to an Assetbundle instead of resources</summary>
		public Coroutine LoadBundle(params RData[] aData)
		{
            return LoadBundle(new List<RData>(aData));
		}

        /// <summary> Asking a specific list of RData target to be case to an Assetbundle instead of resources</summary>
        public Coroutine LoadBundle(List<RData> aData)
        {
            // Reuses pending staged content if there is any, and adds every mapped bundle that is
            // not Valid and not already staged. It then starts a queued update, even when nothing
            // new was added.
            _oldUpdateWayContent = _oldUpdateWayContent ?? new AssetbundleUpdateContent();

            foreach (RData data in aData)
            {
                if (_resourcesInfos.ContainsKey(data))
                {
                    string bundleKey = _resourcesInfos[data];

                    if (bundleKey.EndsWith(s_StreamedSceneTag))
                    {
                        // Strips the scene suffix so the bundle's own entry is used, e.g.
                        // "levels_StreamedScene" becomes "levels".
                        bundleKey = bundleKey.Remove(bundleKey.Length - s_StreamedSceneTag.Length);
                    }

                    BundleInfos bundleInfo = _bundlesInfo[bundleKey];
                    if (!bundleInfo.Valid && !_oldUpdateWayContent.m_BundlesInfoToUpdate.ContainsKey(bundleKey))
                    {
                        AddBundleToUpdate(bundleKey, bundleInfo);
                    }
                }
            }

            return StartUpdateAllBundle_Internal(_oldUpdateWayContent);
        }

		/// <summary> Save a WWW Object on disk </summary>
		protected virtual bool	SaveWWWOnDisk(byte[] download, string a_Url, string temporaryPath)
		{
			// Turns a writer exception into a WritingAssetBundleFailed report and a false result,
			// so the caller can stop its batch.
			bool successlyDone = true;

			try
			{
				m_FileWriter.WriteOnDisk(temporaryPath, download);
			}
			catch (Exception e)
			{
				LogAssetBundleError(AssetBundleError.WritingAssetBundleFailed, a_Url, e.Message);
				successlyDone = false;
			}

			return successlyDone;
		}

		/// <summary> Save a WWW assetbundle data on disk </summary>
		private bool		SaveBundleOnDisk(WWW download, string a_TemporaryPath)
		{
			// On the web player nothing is written, because LoadFromCacheOrDownload keeps the data
			// in Unity's cache.
			if (!Application.isWebPlayer)
				return SaveWWWOnDisk(download.bytes, download.url, a_TemporaryPath);

			return true;
		}

		/// <summary> Move all temporary AssetBundle to their final position </summary>
		private void FinalizeUpdate(AssetbundleUpdateContent a_UpdateContent)
		{
			// Move all the temporary assetbundles to the correct path
			foreach (KeyValuePair<string, BundleInfos> keyValuePair in a_UpdateContent.m_BundlesInfoToUpdate)
			{
				// Entries already Valid are skipped entirely, including their scene part.
				if (_bundlesInfo.ContainsKey(keyValuePair.Key) && _bundlesInfo[keyValuePair.Key].Valid)
					continue;
				
				UpdateResourcesInfos(keyValuePair.Key, keyValuePair.Value);
				
				// Without an MD5 no bundle file was downloaded, so only the scene file is moved.
				if (!string.IsNullOrEmpty(keyValuePair.Value.m_MD5))
					m_FileWriter.Move(GetAssetBundleTempDiskPosition(keyValuePair.Value.m_Path), GetAssetBundleDiskPosition(keyValuePair.Value.m_Path));

				if (keyValuePair.Value.m_LinkedToStreamedScene)
				{
					m_FileWriter.Move(GetAssetBundleTempDiskPosition(keyValuePair.Value.m_Path).Replace(".assetbundle", ".unity3d"), GetAssetBundleDiskPosition(keyValuePair.Value.m_Path).Replace(".assetbundle", ".unity3d"));
					
					BundleInfos sceneInfo = new BundleInfos(
						keyValuePair.Value.m_Path.Replace(".assetbundle", ".unity3d"),
						keyValuePair.Value.m_Version,
						keyValuePair.Value.m_StreamedSceneSize,
						keyValuePair.Value.m_SceneMD5,
						false);

					if (_bundlesInfo.ContainsKey(keyValuePair.Key + s_StreamedSceneTag))
						_bundlesInfo[keyValuePair.Key + s_StreamedSceneTag] = sceneInfo;
					else
						_bundlesInfo.Add(keyValuePair.Key + s_StreamedSceneTag, sceneInfo);

					// The scene entry, and below it the bundle entry, become Valid only after Move
					// has returned for their files.
					_bundlesInfo[keyValuePair.Key + s_StreamedSceneTag].Valid = true;
				}
				
				// Update information about this bundle
				if (_bundlesInfo.ContainsKey(keyValuePair.Key))
					_bundlesInfo[keyValuePair.Key] = keyValuePair.Value;
				else
					_bundlesInfo.Add(keyValuePair.Key, keyValuePair.Value);
				
				_bundlesInfo[keyValuePair.Key].Valid = true;
			}
			
			// Remove the assetbundle
			RemoveBundles(a_UpdateContent.m_BundlesInfoToRemove);
			
			// Update assetbundle version
			m_BundleVersion = a_UpdateContent.m_BundleVersionToUpdate;
			
			// Save the new config
			ProfileManager.InstanceQuick.SaveDataToFile(GetType().Name, false);
		}

		/// <summary>
		/// Rebuilds _resourcesInfos from every bundle's m_BundleData. When an RData appears in two
		/// bundles, the first one enumerated keeps it and an error is logged. It finishes in a
		/// single step, then fires OnBundleLoadEnd.
		/// </summary>
		private IEnumerator		PreLoadAllBundle_Internal()
		{
			_resourcesInfos.Clear();

			foreach (KeyValuePair<string, BundleInfos> kvp in _bundlesInfo)
			{
				foreach (BundleData subData in kvp.Value.m_BundleData)
				{
					if(_resourcesInfos.ContainsKey(subData.m_RData))
					{
						if(kvp.Key != _resourcesInfos[subData.m_RData])
							s_Log.Error("A RData exist in two assetbundle : " + subData.m_RData +
								"\nAsset 1 : " + _resourcesInfos[subData.m_RData] + 
								"\nAsset 2 : " + kvp.Key);
					}else
					{
						_resourcesInfos.Add(subData.m_RData, kvp.Key);
					}
				}
			}

			if (s_OnBundleLoadEnd != null)
				s_OnBundleLoadEnd();

			yield break;
		}

		/// <summary>
		/// Looks up the stored version and logs and returns null for an unknown key; each
		/// successful call adds a request that CloseBundle must take back.
		/// </summary>
		public WWW OpenBundle(string aBundleKey)
		{
			int version;

			if (_bundlesInfo.ContainsKey(aBundleKey))
				version = (_bundlesInfo[aBundleKey].m_Version);
			else
			{
				s_Log.Error("This Bundle does not exist : " + aBundleKey);
				return null;
			}

			return OpenBundle(aBundleKey, version);
		}

		/// <summary>
		/// A key that is already open returns the same WWW with its count raised. Otherwise a Valid
		/// bundle is opened through LoadFromCacheOrDownload with its version, from the server on
		/// the web player or from the saved file elsewhere. An invalid bundle gives null.
		/// </summary>
		private WWW OpenBundle(string aBundleKey, int a_Version)
		{
			if (_openedBundles.ContainsKey(aBundleKey))
			{
				_openedBundles[aBundleKey].m_Request++;

				return _openedBundles[aBundleKey].m_Bundle;
			}

			if (_bundlesInfo[aBundleKey].Valid)
			{
				WWW bundle;

				if (Application.isWebPlayer)
					bundle = WWW.LoadFromCacheOrDownload(m_CurrentSettings.m_AssetsBundleRoot + "../V" + a_Version + "/" + _bundlesInfo[aBundleKey].m_Path, a_Version);
				else
					bundle = WWW.LoadFromCacheOrDownload("file:///" + GetAssetBundleDiskPosition(_bundlesInfo[aBundleKey].m_Path), a_Version);

				_openedBundles.Add(aBundleKey, new OpenedBundle(bundle));

				return _openedBundles[aBundleKey].m_Bundle;
			}

			s_Log.Error("The Bundle " + aBundleKey + " is not yet made available. Was it downloaded");

			return null;
		}

		/// <summary>
		/// Lowers the count, and once it reaches zero or less, unloads and forgets the bundle
		/// unless a timer still holds it. In that case CloseBundleForTime closes it when the timer
		/// runs out. The count is clamped to 0, so extra closes do not push it negative.
		/// </summary>
		public void CloseBundle(string aBundleKey)
		{
			if (_openedBundles.ContainsKey(aBundleKey))
			{
				OpenedBundle item = _openedBundles[aBundleKey];

				item.m_Request--;

				if (item.m_Request <= 0)
				{
					_openedBundles[aBundleKey].m_Request = 0;

					if (!_openedBundlesTimer.ContainsKey(aBundleKey))
					{
						_openedBundles[aBundleKey].CloseBundle();
						_openedBundles.Remove(aBundleKey);
					}
				}
			}
		}

		private void TryCloseBundle(string aBundleKey)
		{
			// Called when a timer expires; it closes the bundle only if no caller still holds a
			// request.
			if (_openedBundles[aBundleKey].m_Request <= 0)
			{
				_openedBundles[aBundleKey].CloseBundle();
				_openedBundles.Remove(aBundleKey);
			}
		}

		/// <summary>
		/// Opens the bundle with a request plus a hold of aTimeToClose seconds. A repeated timed
		/// open keeps the longer of the two times, e.g. 3 s left and 10 s asked gives 10. The
		/// countdown coroutine starts only when the first timer appears, so one loop serves every
		/// key.
		/// </summary>
		private WWW OpenBundleForTime(string aBundleKey, float aTimeToClose)
		{
			WWW bundle = OpenBundle(aBundleKey, _bundlesInfo[aBundleKey].m_Version);

			if(bundle != null)
			{
				if (_openedBundlesTimer.ContainsKey(aBundleKey))
				{
					if (aTimeToClose > _openedBundlesTimer[aBundleKey])
						_openedBundlesTimer[aBundleKey] = aTimeToClose;
				}
				else
				{
					_openedBundlesTimer.Add(aBundleKey, aTimeToClose);

					if (_openedBundlesTimer.Count == 1)
					{
						StartCoroutine(CloseBundleForTime());
					}
				}
			}

			return bundle;
		}

		/// <summary>
		/// Every half second subtracts the real time that actually passed from each timer. An
		/// expired timer is removed before TryCloseBundle, so the timer check in CloseBundle no
		/// longer holds the bundle. The loop ends once no timers remain, and OpenBundleForTime
		/// starts it again.
		/// </summary>
		private IEnumerator		CloseBundleForTime()
		{
			while (_openedBundlesTimer.Count > 0)
			{
				float duration = Time.realtimeSinceStartup;
				yield return new WaitForSeconds(0.5f);
				duration = Time.realtimeSinceStartup - duration;

				// Iterates a copy of the keys because entries are changed and removed inside the
				// loop, which would break a live dictionary enumerator.
				foreach (string key in new List<string>(_openedBundlesTimer.Keys))
				{
					_openedBundlesTimer[key] -= duration;

					if (_openedBundlesTimer[key] <= 0)
					{
						_openedBundlesTimer.Remove(key);
						TryCloseBundle(key);
					}

				}
			}
		}

		/// <summary>
		/// These wrappers expose the private static delegates, so subscribers stay attached across
		/// instances until they are removed.
		/// </summary>
		public static event Action<AssetBundleError, string, string> OnAssetBundleError
		{
			add { s_OnAssetBundleError += value; }
			remove { s_OnAssetBundleError -= value; }
		}

		public static event Action OnCheckForUpdatesDone
		{
			add { s_OnCheckForUpdatesDone += value; }
			remove { s_OnCheckForUpdatesDone -= value; }
		}

		public static event Action OnBundleUpdateBegin
		{
			add { s_OnBundleUpdateBegin += value; }
			remove { s_OnBundleUpdateBegin -= value; }
		}

		public static event Action OnBundleUpdateEnd
		{
			add { s_OnBundleUpdateEnd += value; }
			remove { s_OnBundleUpdateEnd -= value; }
		}

		public static event Action OnBundleLoadEnd
		{
			add { s_OnBundleLoadEnd += value; }
			remove { s_OnBundleLoadEnd -= value; }
		}

		internal void		LogAssetBundleError(AssetBundleError aErrorType, string a_File, string a_Message)
		{
			// Errors go to OnAssetBundleError listeners when there are any; the warning is logged
			// only when nobody subscribes.
			if (s_OnAssetBundleError != null)
				s_OnAssetBundleError(aErrorType, a_File, a_Message);
			else
				s_Log.Warn("An Asset bundle failed with error [" + aErrorType + "](" + a_File + ") and message [" + a_Message + "], but nobody is listening for OnAssetBundleError.");
		}

		[Obsolete("This method has been moved to an internal class and should not be used anymore.")]
		public IEnumerator		LoadLevel(RData a_Data)
		{
			return m_Loader.LoadLevel(a_Data);
		}

		/// <summary>
		/// Opens the scene entry (bundle key plus s_StreamedSceneTag), using the version stored on
		/// the bundle's own entry. It then loads the level asynchronously by name and closes the
		/// scene entry afterwards. On an open error it logs and stops without loading the level.
		/// </summary>
		private IEnumerator		LoadStreamedLevel(RData a_StreamedName)
		{
			WWW bundle = OpenBundle(_resourcesInfos[a_StreamedName] + s_StreamedSceneTag, _bundlesInfo[_resourcesInfos[a_StreamedName]].m_Version);
			yield return bundle;

			if(!string.IsNullOrEmpty(bundle.error))
			{
				s_Log.Error("LoadStreamedLevel : Unable to load the corresponding streamed scene : " + bundle.error);
				yield break;
			}

			// Reading assetBundle loads the streamed-scene bundle, which lets LoadLevelAsync find
			// the level by name.
			AssetBundle scene = bundle.assetBundle;

			yield return Application.LoadLevelAsync(a_StreamedName.name);
			
			CloseBundle(_resourcesInfos[a_StreamedName] + s_StreamedSceneTag);
		}

		[Obsolete("This method has been moved to an internal class. Use ResourcesLoader.Instance instead")]
		public MonoBehaviour	GetInstance()
		{
			return m_Loader;
		}

		[Obsolete("This method has been moved to an internal class. Use RData.IsAvailable instead")]
		public bool				IsAvailable(RData data, out string aErrorMessage)
		{
			return m_Loader.IsAvailable(data, out aErrorMessage);
		}

		public bool IsBundleAvailable(params string[] aBundles)
		{
			return IsBundleAvailable(new List<string>(aBundles));
		}

		/// <summary>
		/// True only when every key exists and is Valid; an empty list gives true.
		/// </summary>
		public bool IsBundleAvailable(List<string> aBundles)
		{
			foreach (string bundle in aBundles)
			{
				if (!_bundlesInfo.ContainsKey(bundle))
				{
					return false;
				}

				if (!_bundlesInfo[bundle].Valid)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// The coroutine's result is the list of bundles whose saved files fail the MD5 check, in
		/// the form DownloadBundles accepts.
		/// </summary>
		public Coroutine<List<BundleInfos>>	CheckFileIntegrity()
		{
			List<BundleInfos> missingList = new List<BundleInfos>();

			return this.StartCoroutine<List<BundleInfos>>(CheckFileIntegrity_Internal(missingList));
		}

		/// <summary>
		/// Only bundles kept by the include filter, known locally at the server's version and
		/// carrying an MD5 have their saved file hashed. The scene check has no such condition, so
		/// one bundle can be listed twice. On the web player no file is checked.
		/// </summary>
		private IEnumerator CheckFileIntegrity_Internal(ICollection<BundleInfos> aList)
		{
			using (WWW config = new WWW(m_CurrentSettings.m_AssetsBundleRoot + m_CurrentSettings.m_AssetsBundleName))
			{
				yield return config;

				if (string.IsNullOrEmpty(config.error) && config.bytes != null)
				{
					AssetBundleData newConfig = AssetBundleData.FromBytes(config.bytes);

					foreach (BundleInfos bundle in newConfig.m_AssetBundleInfos)
					{
						string key = bundle.GetKeyName();
						
						bool shouldGetBundle = ShouldWeGetThisBundle(key);

						if (!shouldGetBundle)
							continue;

						if (!Application.isWebPlayer && _bundlesInfo.ContainsKey(key) && _bundlesInfo[key].m_Version == bundle.m_Version && !string.IsNullOrEmpty(bundle.m_MD5))
						{
							// Matches the layout of the default GetAssetBundleDiskPosition, with
							// the slashes flattened to underscores.
							string temporaryPath = m_DirectoryOutput + "/" + bundle.m_Path.Replace("/", "_");

							if (!MD5Hash.CompareHashToFile(bundle.m_MD5, temporaryPath))
								aList.Add(bundle);
						}

						if (bundle.m_LinkedToStreamedScene && !Application.isWebPlayer)
						{
							string streamingTemporaryPath = m_DirectoryOutput + "/" + bundle.m_Path.Replace("/", "_").Replace(".assetbundle", ".unity3d");

							if (!MD5Hash.CompareHashToFile(bundle.m_SceneMD5, streamingTemporaryPath))
								aList.Add(bundle);
						}
					}
				}
				else
				{
					LogAssetBundleError(AssetBundleError.CheckIntegrityFailed, config.url, config.error);
				}
			}
			
			yield return aList;
		}

		public Coroutine	DownloadBundles(List<BundleInfos> aBundleList, BundleDownloadProgress aProgression)
		{
			// Init sums the sizes before the download starts, so Ratio has a total to divide by.
			aProgression.Init(aBundleList);

			return StartCoroutine(DownloadBundles_Internal(aBundleList, aProgression));
		}

		public Coroutine	DownloadBundles(List<BundleInfos> aBundleList)
		{
			// The tracker passed here is never initialised, so its total stays 0 and its Ratio
			// reads 1.
			return StartCoroutine(DownloadBundles_Internal(aBundleList, new BundleDownloadProgress()));
		}

		/// <summary>
		/// Byte-based progress for DownloadBundles; Update fires on every SetProgression.
		/// </summary>
		public class BundleDownloadProgress
		{
			public BundleDownloadProgress()
			{
				TotalDownload = 0;
				CurrentProgress = 0;
			}

			public int TotalDownload
			{
				get;
				private set;
			}

			public int CurrentProgress
			{
				get;
				private set;
			}

			public float Ratio
			{
				get
				{
					// An empty total reads as complete, e.g. 0 of 0 gives 1; otherwise 250 of 1000
					// gives 0.25.
					return TotalDownload == 0 ? 1f : CurrentProgress / (float)TotalDownload;
				}
			}

			/// <summary>
			/// Null or empty input resets both counts to 0. Otherwise it adds m_StreamedSceneSize
			/// for scene-linked bundles and m_Size for the others to any earlier total.
			/// </summary>
			internal void Init(ICollection<BundleInfos> aBundleList)
			{
				if (aBundleList == null || aBundleList.Count == 0)
				{
					TotalDownload = 0;
					CurrentProgress = 0;
					return ;
				}
				
				foreach (BundleInfos bundle in aBundleList)
				{
					TotalDownload += bundle.m_LinkedToStreamedScene ? bundle.m_StreamedSceneSize : bundle.m_Size;
				}
				
				CurrentProgress = 0;
			}

			internal void SetProgression(int aBytes)
			{
				CurrentProgress = aBytes;

				if (Update != null)
					Update();
			}

			public event Action Update;
		}

		/// <summary>
		/// Same per-bundle steps as UpdateAllBundle_Internal, but without the download queue, the
		/// free-space check, the skip of Valid bundles or the update events. Progress goes through
		/// aProgression, and success installs the bundles by their key names.
		/// </summary>
		private IEnumerator		DownloadBundles_Internal(List<BundleInfos> aBundleList, BundleDownloadProgress aProgression)
		{
			if (aBundleList == null || aBundleList.Count == 0)
				yield break;

			bool failed = false;

			foreach (BundleInfos bundle in aBundleList)
			{
				string key = bundle.GetKeyName();

				string fullPath = GetAssetBundleTempDiskPosition(bundle.m_Path);
				WWW download = null;

				// Check if hash are matching otherwise, redownload it
				if (!Application.isWebPlayer && ObreVik.IO.File.Exists(fullPath) && MD5Hash.CompareHashToFile(bundle.m_MD5, fullPath))
				{
					download = new WWW("file:///" + fullPath);
				}


				if (download == null && !string.IsNullOrEmpty(bundle.m_MD5))
				{
					string rootPath = m_CurrentSettings.m_AssetsBundleRoot.Substring(0, m_CurrentSettings.m_AssetsBundleRoot.LastIndexOf("/"));
					rootPath = rootPath.Substring(0, rootPath.LastIndexOf("/"));

					if (Application.isWebPlayer)
						download = WWW.LoadFromCacheOrDownload(rootPath + "/V" + bundle.m_Version + "/" + bundle.m_Path.ToLower(), bundle.m_Version);
					else
						download = new WWW(rootPath + "/V" + bundle.m_Version + "/" + bundle.m_Path.ToLower());

				}

				int downloadProgress = aProgression.CurrentProgress;

				if (download != null)
				{
					while (!download.isDone && string.IsNullOrEmpty(download.error))
					{
						aProgression.SetProgression(Mathf.CeilToInt(downloadProgress + download.progress * bundle.m_Size));
						yield return null;
					}

					// Snaps to the full bundle size once the request stops, whether it succeeded
					// or not.
					aProgression.SetProgression(Mathf.CeilToInt(downloadProgress + bundle.m_Size));

					if (!string.IsNullOrEmpty(download.error))
					{
						LogAssetBundleError(AssetBundleError.DownloadFailed, download.url, download.error);
						failed = true;
					}
					else
					{
						try
						{
							AssetBundle dummyBundle = download.assetBundle;
						}
						catch (Exception)
						{
							LogAssetBundleError(AssetBundleError.DownloadFailed, download.url, download.error);
							failed = true;
						}
					}

					if (!failed)
					{
						if (!SaveBundleOnDisk(download, fullPath))
						{
							s_Log.Warn("Failed : " + key);
							failed = true;
						}
						else
						{
							download.assetBundle.Unload(false);
						}
					}

					download.Dispose();
				}
				
				if (bundle.m_LinkedToStreamedScene)
				{
					string streamingTemporaryPath = GetAssetBundleTempDiskPosition(bundle.m_Path).Replace(".assetbundle", ".unity3d");
					WWW streamedScene = null;

					if (!Application.isWebPlayer && ObreVik.IO.File.Exists(streamingTemporaryPath))
					{
						using (Stream data = ObreVik.IO.File.OpenRead(streamingTemporaryPath))
						{
							using (BinaryReader stream = new BinaryReader(data))
							{
								string h = MD5Hash.GetHash(stream.ReadBytes((int)data.Length));

								if (h == bundle.m_MD5)
									streamedScene = new WWW("file:///" + streamingTemporaryPath);
							}
						}
					}

					if (streamedScene == null)
					{
						if (Application.isWebPlayer)
							streamedScene = WWW.LoadFromCacheOrDownload(m_CurrentSettings.m_AssetsBundleRoot + "../V" + bundle.m_Version + "/" + bundle.m_Path.Replace(".assetbundle", ".unity3d"), bundle.m_Version);
						else
							streamedScene = new WWW(m_CurrentSettings.m_AssetsBundleRoot + "../V" + bundle.m_Version + "/" + bundle.m_Path.Replace(".assetbundle", ".unity3d"));
					}

					downloadProgress = aProgression.CurrentProgress;

					while (!streamedScene.isDone)
					{
						aProgression.SetProgression(Mathf.CeilToInt(downloadProgress + streamedScene.progress * bundle.m_StreamedSceneSize));
						yield return null;
					}

					aProgression.SetProgression(Mathf.CeilToInt(downloadProgress + bundle.m_StreamedSceneSize));

					if (!string.IsNullOrEmpty(streamedScene.error))
					{
						LogAssetBundleError(AssetBundleError.DownloadFailed, streamedScene.url, streamedScene.error);
						failed = true;
					}
					else if (!Application.isWebPlayer && !SaveWWWOnDisk(streamedScene.bytes, streamedScene.url, streamingTemporaryPath))
					{
						s_Log.Warn("Failed : " + streamingTemporaryPath);
						failed = true;
					}

					streamedScene.Dispose();
				}

				if (failed)
					break;
			}

			if (!failed)
				FinalizeUpdate(aBundleList);
		}

		/// <summary>
		/// Unlike the staged overload, this one installs every listed bundle, Valid or not. It
		/// applies no removals and leaves m_BundleVersion unchanged, taking each key from
		/// GetKeyName.
		/// </summary>
		private void FinalizeUpdate(List<BundleInfos> aBundleList)
		{
			foreach (BundleInfos keyValuePair in aBundleList)
			{
				string key = keyValuePair.GetKeyName();

				UpdateResourcesInfos(key, keyValuePair);

				if (!string.IsNullOrEmpty(keyValuePair.m_MD5))
					m_FileWriter.Move(GetAssetBundleTempDiskPosition(keyValuePair.m_Path), GetAssetBundleDiskPosition(keyValuePair.m_Path));

				if (keyValuePair.m_LinkedToStreamedScene)
				{
					m_FileWriter.Move(GetAssetBundleTempDiskPosition(keyValuePair.m_Path).Replace(".assetbundle", ".unity3d"), GetAssetBundleDiskPosition(keyValuePair.m_Path).Replace(".assetbundle", ".unity3d"));

					BundleInfos sceneInfo = new BundleInfos(
						keyValuePair.m_Path.Replace(".assetbundle", ".unity3d"),
						keyValuePair.m_Version,
						keyValuePair.m_StreamedSceneSize,
						keyValuePair.m_SceneMD5,
						false);

					if (_bundlesInfo.ContainsKey(key + s_StreamedSceneTag))
						_bundlesInfo[key + s_StreamedSceneTag] = sceneInfo;
					else
						_bundlesInfo.Add(key + s_StreamedSceneTag, sceneInfo);

					_bundlesInfo[key + s_StreamedSceneTag].Valid = true;
				}

				// Update information about this bundle
				if (_bundlesInfo.ContainsKey(key))
					_bundlesInfo[key] = keyValuePair;
				else
					_bundlesInfo.Add(key, keyValuePair);

				_bundlesInfo[key].Valid = true;
			}
			
			ProfileManager.InstanceQuick.SaveDataToFile(GetType().Name, false);
		}

		//Structure and variable used to update the AssetBundle
		private class AssetbundleUpdateContent
		{
			//The assetBundle version
			public int m_BundleVersionToUpdate;

			/// <summary>
			/// Bytes counted so far across the batch, compared with m_UpdateSize by
			/// DownloadProgress.
			/// </summary>
			public int m_DownloadProgress;

			//The estimated update size
			public int m_UpdateSize;

			//The list of assetbundle we need to update
			public readonly Dictionary<string, BundleInfos> m_BundlesInfoToUpdate = new Dictionary<string, BundleInfos>();

			//The list of assetbudle we need to remove
			public List<string> m_BundlesInfoToRemove = new List<string>();
		}
		#endregion

		/// <summary>
		/// Pairs a started update coroutine with its queue ID; m_Routine becomes
		/// _curentDownloadCoroutine when the routine reaches the head of the queue.
		/// </summary>
		private class PendingRoutine
		{
			public readonly Coroutine m_Routine;
			public readonly int m_RoutineID;

			public PendingRoutine(int hash, Coroutine aRoutine)
			{
				m_RoutineID = hash;
				m_Routine = aRoutine;
			}
		}
	}
}
