using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using BelmeZa;

using allalor.common.patterns;

using com.garrarel.slingo.templates;
using com.garrarel.snowstorm.template;

/// <summary>
/// Asset Bundle Manager
/// </summary>
    public class AssetBundleManager : MonoSingleton<AssetBundleManager>

{
    /// <summary>
    /// Notifies of download failed event
    /// </summary>
    public event Action AssetBundleDownloadFailed;

    /// <summary>
    /// Notifies of not enough space on device for asset bundles download event
    /// </summary>
    public event Action AssetBundleNotEnoughSpace;

	private const string BUNDLES_FOLDER_PATH = "{0}/assetbundle/V{1}/";
	private const string BUNDLES_BYTES_FILE_NAME = "AssetsBundle-{0}.bytes";

    private const string STANDALONE_WINDOWS_FILE_NAME = "StandaloneWindows";
    private const string ANDROID_FILE_NAME = "Android";
    private const string IOS_FILE_NAME = "iOS";

    int mCurrentAssetBundleVersion;
    int mRetriesCount;
    
    bool mIsDownloadFinished;
    bool mIsDownloadError;

    #region -- Inspector Properties --

    /// <summary>
    /// Are asset bundles used or not in the current api environment
    /// </summary>
    public bool m_IsUsingAssetBundles = true;

    /// <summary>
    /// The forced asset bundles version.
    /// Used to debug specific asset bundles version
    /// </summary>
    public int m_ForcedAssetBundlesVersion = -1;

    /// <summary>
    /// The maximum errors retries count.
    /// Error after all retries triggers the notification AssetBundleDownloadFailed
    /// </summary>
    public int m_ErrorRetriesCount = 3;

    /// <summary>
    /// The delay between retries.
    /// </summary>
    public int m_DelayBetweenRetries = 5;

    #endregion

    #region -- Public Properties --

    /// <summary>
    /// Are Asset Bundles Used
    /// </summary>
    public bool IsUsingAssetBundles { get { return m_IsUsingAssetBundles; } }
    /// <summary>
    /// Is Asset Bundles Download Finished
    /// </summary>
    public bool IsDownloadFinished { get { return mIsDownloadFinished; } }
    /// <summary>
    /// Is there an Download Error
    /// </summary>
    public bool IsDownloadError { get { return mIsDownloadError; } }

    #endregion

    /// <summary>
    /// Called when the asset bundle manager is destroyed.
    /// </summary>
    protected override void OnDestroy()
    {
        AssetBundleDownloadFailed = null;
        AssetBundleNotEnoughSpace = null;
    }

    /// <summary>
    /// Init manager.
    /// </summary>
    protected override void Init()
    {
        RegisterListeners();
    }

    /// <summary>
    /// Starts the bundles download.
    /// </summary>
	public void StartAssetBundlesDownload()
	{
		mIsDownloadFinished = false;
		mIsDownloadError = false;
		mRetriesCount = 0;
		
		LoadAssetBundlesCoroutine();
	}

    /// <summary>
    /// Loads the bundles coroutine.
    /// </summary>
    void LoadAssetBundlesCoroutine()
    {
        mCurrentAssetBundleVersion = m_ForcedAssetBundlesVersion > -1 ?
            m_ForcedAssetBundlesVersion : GetAssetBundlesVersion();

        StartCoroutine(ValidateAndDownloadCoroutine());
    }

    /// <summary>
    /// Gets the asset bundles version.
    /// </summary>
    /// <returns>The asset bundles version.</returns>
    int GetAssetBundlesVersion()
    {
        ClientVersionConfig clientVersionConfig = allalor.common.patterns.Singleton<TemplateManager>.Instance.GetFirstTemplate<ClientVersionConfig>();
        if (clientVersionConfig != null)
        {
            int clientVersion = VersionUtil.ConvertVersionStringToInt(AppManager.Instance.m_GameVersion);

            List<AssetBundleVersion> assetBundleVersions = clientVersionConfig.assetBundlesVersion;
            assetBundleVersions.Sort((AssetBundleVersion a, AssetBundleVersion b) => { return a.assetBundleVersion.CompareTo(b.assetBundleVersion); });
            assetBundleVersions.Reverse();

            int count = assetBundleVersions.Count;
            for (int i = 0; i < count; i++)
            {
                AssetBundleVersion assetBundleVersion = assetBundleVersions[i];

                int version = VersionUtil.ConvertVersionStringToInt(assetBundleVersion.clientVersion);

                if (clientVersion >= version)
                {
                    return assetBundleVersion.assetBundleVersion;
                }
            }
        }
        
        return 1;
    }

    IEnumerator ValidateAndDownloadCoroutine()
    {
        ResourcesLoader.Instance.LoadConfig();
        
        ClientVersionConfig clientVersionConfig = allalor.common.patterns.Singleton<TemplateManager>.Instance.GetFirstTemplate<ClientVersionConfig>();
        string url = string.Format(BUNDLES_FOLDER_PATH, clientVersionConfig.cdnPath, mCurrentAssetBundleVersion);
        
        string buildTarget = GetBuildTargetPlatform();
        
        AssetBundleSettings assetBundleSettings = ScriptableObject.CreateInstance<AssetBundleSettings>();
        assetBundleSettings.mAppVersion = 0;
        
        assetBundleSettings.m_AssetsBundleRoot = url;
        assetBundleSettings.m_AssetsBundleName = string.Format(BUNDLES_BYTES_FILE_NAME, buildTarget);
        
        yield return ResourcesLoader.Instance.UpdateRData(assetBundleSettings);
        assetBundleSettings.m_IncludedAssetbundles = GetInitialBundlesToLoad();
        yield return ResourcesLoader.Instance.CheckForUpdates(assetBundleSettings);
        
        if (ResourcesLoader.Instance.UpdateSize > 0)
        {
            long storageFreeSpace = GetStorageFreeSpace();

            if (storageFreeSpace < ResourcesLoader.Instance.UpdateSize)
            {
                // Not enough space on device suggestion
                
                NotifyAssetBundleNotEnoughSpace();

                yield break;
            }
            
            yield return ResourcesLoader.Instance.UpdateAllBundle();
        }
        else
        {
            OnBundleUpdateEnd();
        }
        
        assetBundleSettings.m_IncludedAssetbundles = null;
    }

    string GetBuildTargetPlatform()
    {
        string buildTarget = string.Empty;

#if UNITY_IOS
        buildTarget = IOS_FILE_NAME;
#elif UNITY_STANDALONE_WIN
        buildTarget = STANDALONE_WINDOWS_FILE_NAME;
#else
        buildTarget = ANDROID_FILE_NAME;
#endif

        return buildTarget;
    }

    long GetStorageFreeSpace()
    {
        long storageFreeSpace = ObreVik.CurrentDevice.GetStorageFreeSpace();

        return storageFreeSpace;
    }

    /// <summary>
    /// List of asset bundles to load before the main menu
    /// </summary>
    /// <returns>List of asset bundles to load before the main menu</returns>
    List<string> GetInitialBundlesToLoad()
    {
        return new List<string>
        {
            "ProfilePictures" + NGUIRetinaManager.Instance.CurrentDefUsed,
            "AtlasCloud" + NGUIRetinaManager.Instance.CurrentDefUsed,
            "AtlasInGame" + NGUIRetinaManager.Instance.CurrentDefUsed,
            "AtlasGameOnly" + NGUIRetinaManager.Instance.CurrentDefUsed,
            "AtlasFTUE" + NGUIRetinaManager.Instance.CurrentDefUsed,
            "AtlasPixelPerfect" + NGUIRetinaManager.Instance.CurrentDefUsed,
            "AtlasLevelUp" + NGUIRetinaManager.Instance.CurrentDefUsed,
            "Character.*" + NGUIRetinaManager.Instance.CurrentDefUsed,
            "MultiSprite.*HD",
            "Sound.*",
            "GameFX.*" + NGUIRetinaManager.Instance.CurrentDefUsed,
            "Font.*" + NGUIRetinaManager.Instance.CurrentDefUsed,
            "Sound.*",
            "HowToPlay.*" + NGUIRetinaManager.Instance.CurrentDefUsed,
            "Welcome.*" + NGUIRetinaManager.Instance.CurrentDefUsed,
            "RingosRewardTexture" + NGUIRetinaManager.Instance.CurrentDefUsed,
            "RingoRewards2" + NGUIRetinaManager.Instance.CurrentDefUsed,
			"RingosRewards2" + NGUIRetinaManager.Instance.CurrentDefUsed
        };
    }

    #region Events Methods

    void RegisterListeners()
    {
        ResourcesLoader.OnCheckForUpdatesDone += OnCheckForUpdatesDone;
        ResourcesLoader.OnBundleUpdateBegin += OnBundleUpdateBegin;
        ResourcesLoader.OnBundleUpdateEnd += OnBundleUpdateEnd;
        ResourcesLoader.OnAssetBundleError += OnAssetBundleError;
    }

    void UnregisterListeners()
    {
        ResourcesLoader.OnCheckForUpdatesDone -= OnCheckForUpdatesDone;
        ResourcesLoader.OnBundleUpdateBegin -= OnBundleUpdateBegin;
        ResourcesLoader.OnBundleUpdateEnd -= OnBundleUpdateEnd;
        ResourcesLoader.OnAssetBundleError -= OnAssetBundleError;
    }

    /// <summary>
    /// Check for updates done. AssetBundle Loader callback.
    /// </summary>
    void OnCheckForUpdatesDone()
    {
    }

    /// <summary>
    /// Bundle update begin. AssetBundle Loader callback.
    /// </summary>
    void OnBundleUpdateBegin()
    {
    }

    /// <summary>
    /// Bundle update end. AssetBundle Loader callback.
    /// </summary>
    void OnBundleUpdateEnd()
    {
        mIsDownloadFinished = true;
    }

    /// <summary>
    /// Asset bundle error. AssetBundle Loader callback.
    /// </summary>
    /// <param name="aErrorCode">A error code.</param>
    /// <param name="aFileName">A file name.</param>
    /// <param name="aErrorMessage">A error message.</param>
    void OnAssetBundleError(ResourcesLoader.AssetBundleError aErrorCode, string aFileName, string aErrorMessage)
    {
        BelmeZa.Debug.LogError("Asset Bundles '" + aFileName + "' failed with code '" + aErrorCode + "' (" + aErrorMessage + ")");

        if (!mIsDownloadError)
        {
            mIsDownloadError = true;
            mRetriesCount++;

            if (mRetriesCount > m_ErrorRetriesCount)
            {
                NotifyAssetBundleDownloadFailed();
            }
            else
            {
                RetryAssetBundlesDownload();
            }
        }
    }

    #endregion

    #region Retry Methods

    void RetryAssetBundlesDownload()
    {
        StartCoroutine(RetryAssetBundlesDownloadCoroutine());
    }

    IEnumerator RetryAssetBundlesDownloadCoroutine()
    {
        yield return new WaitForFixedUpdate();
        yield return new WaitForSeconds(m_DelayBetweenRetries);

        mIsDownloadFinished = false;
        mIsDownloadError = false;
        
        StartCoroutine(ValidateAndDownloadCoroutine());
    }

    #endregion

    #region Notify Methods

    void NotifyAssetBundleDownloadFailed()
    {
        if (AssetBundleDownloadFailed != null)
        {
            AssetBundleDownloadFailed();
        }
    }

    void NotifyAssetBundleNotEnoughSpace()
    {
        if (AssetBundleNotEnoughSpace != null)
        {
            AssetBundleNotEnoughSpace();
        }
    }

    #endregion
}
