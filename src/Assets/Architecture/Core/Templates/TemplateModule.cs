/*
 * Keeps template data in step with the server in two phases. FetchLatestTemplateCensus gets the
 * files path and census version, snapshots the CensusCache, and loads the new census into it.
 * FetchLatestTemplates then loads only TEMPLATE items that are new, or newer than in that
 * snapshot. CheckForUpdates chains both phases through one-shot handlers on the module's own
 * events and reports the outcome on OnCheckForUpdateComplete. The census phase must come first,
 * since it creates the snapshot and the JSON loader that the template phase uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using com.garrarel.snowstorm.template;
using com.garrarel.snowstorm.template.loaders;
using com.garrarel.snowstorm.versioning;
using com.garrarel.snowstorm.versioning.census;
using com.garrarel.snowstorm.versioning.loaders;
using com.garrarel.snowstorm.versioning.unity.loaders;
using com.garrarel.snowstorm.versioning.unity.loaders.scripts;

public class TemplateModule : AbstractModule<TemplateModule> {
	/// <summary>
	/// BuildCensusPath fills {1} with the census version; version 7 gives
	/// versioning/V7/census.json.
	/// </summary>
	private const string TEMPLATES_CENSUS_FILE_PATH = "versioning/V{1}/census.json";
	
	public event Action<ETemplateErrorCode> OnTemplateCensusUpdated;
	public event Action OnTemplateSingleFileUpdated;
	public event Action<ETemplateErrorCode> OnTemplateFilesUpdated;
	public event Action<ETemplateErrorCode> OnCheckForUpdateComplete;
	
	/// <summary>
	/// When false, both phases skip the network and report at once: the census phase with Success,
	/// template loading with TemplateFilesLoadedFaked.
	/// </summary>
	public bool m_IsEnabled = true;
	public ushort m_Parallelism = 5;
	
	private TemplateLoader mTemplateLoader;
	private CensusItemLoader<Template>.ILoadingState mLoadingState;
	
	private UnityJSONLoader<JSONLoadingScript> mJSONLoader;
	private CensusCache mCensusCache;
	
	private string mTemplateFilesPath;
	/// <summary>
	/// Set to -1 on module ready, so a first successful fetch of a real version differs from it in
	/// CheckForUpdates.
	/// </summary>
	private int mCensusVersion;
	
	/// <summary>
	/// Cache values captured just before the latest census load, for FetchLatestTemplates to
	/// compare against. Null until LoadCensus has run.
	/// </summary>
	private List<CensusItem> mOldCensusItems;
	private int mPreviousCensusVersion;
	
	#region Core
	protected override void OnDestroy() {
		OnTemplateCensusUpdated = null;
		OnTemplateFilesUpdated = null;
		
		mTemplateLoader = null;
		
		if (mJSONLoader != null) {
			mJSONLoader.Dispose();
			mJSONLoader = null;
		}
		
		if (mCensusCache != null) {
			mCensusCache.Clear();
			mCensusCache = null;
		}
		
		base.OnDestroy();
	}

	protected override void HandleModuleReady() {
		mCensusVersion = -1;
		
		mTemplateLoader = new TemplateLoader(m_Parallelism);
		mCensusCache = CensusCache.Instance;
	}
	
	protected override void HandleTemplateFilesUpdated() {
	}
	
	protected override void HandleUserSignedOut() {
	}
	#endregion // Core
	
	#region Properties
	public string FilesPath {
		get { return mTemplateFilesPath; }
	}
	
	private int mCensusItemsCount;
	
	public int CensusItemsCount {
		get { return mCensusItemsCount; }
	}
	#endregion // properties
	
	#region Fetch Methods
	public void FetchLatestTemplateCensus() {
		if (!m_IsEnabled) {
			Logger.Log(ELogCategory.Templates, "Template system disabled.", ELogLevel.Info);
			RaiseTemplateCensusUpdated(ETemplateErrorCode.Success);
			return;
		}

		GetTemplateCensusRequest request = new GetTemplateCensusRequest();
		ServerComManager.Instance.Request<GetTemplateCensusResponse>(request, OnGetTemplateCensusResponse);
	}

	private void OnGetTemplateCensusResponse(GetTemplateCensusResponse aServerResponse) {
		if (!aServerResponse.IsSuccess) {
			Logger.Log(ELogCategory.Templates, "Template Census could not be loaded.", ELogLevel.Error);
			RaiseTemplateCensusUpdated(ETemplateErrorCode.CensusInformationNotFetched);
			return;
		}

		// IsSuccess alone is not enough: any status code other than Success is also treated as a
		// failed census fetch.
		switch (aServerResponse.StatusCode) {
			case EResponseStatusCode.Success:
				mTemplateFilesPath = aServerResponse.TemplatesFilesPath;
				
				// Normalized so the path ends in a slash, e.g. "templates" becomes "templates/".
				if (!mTemplateFilesPath.EndsWith("/")) {
					mTemplateFilesPath += "/";
				}
				
				mCensusVersion = aServerResponse.CensusVersion;
				
				string message = string.Format("Template Census information received (path: {0}, version: {1})", mTemplateFilesPath, mCensusVersion);
				Logger.Log(ELogCategory.Templates, message, ELogLevel.Info);
				
				LoadCensus();
				break;
			default:
				Logger.Log(ELogCategory.Templates, "Template Census could not be loaded.", ELogLevel.Error);
				RaiseTemplateCensusUpdated(ETemplateErrorCode.CensusInformationNotFetched);
				break;
		}
	}
	#endregion // fetch methods

	#region Census Loading
	private void LoadCensus() {
		// Created once with the first files path and reused afterwards; a later path does not
		// replace it.
		if (mJSONLoader == null) {
			mJSONLoader = new UnityJSONLoader<JSONLoadingScript>(mTemplateFilesPath, gameObject);
		}
		
		// Copied before the census load refreshes the cache, so the old item versions survive for
		// comparison.
		mOldCensusItems = new List<CensusItem>(mCensusCache.Cache.Values);
		
		string censusFilePath = BuildCensusPath(mCensusVersion);
		CensusLoadingUtils.Load(censusFilePath, mCensusVersion, mJSONLoader, OnCensusFileLoaded);
	}
	
	private void OnCensusFileLoaded(bool aIsCensusLoaded) {
		if (!aIsCensusLoaded) {
			Logger.Log(ELogCategory.Templates, "Template Census could not be loaded.", ELogLevel.Error);
			RaiseTemplateCensusUpdated(ETemplateErrorCode.CensusFileNotLoaded);
			return;
		}

		mCensusItemsCount = mCensusCache.Cache.Values.Count;
		
		RaiseTemplateCensusUpdated(ETemplateErrorCode.Success);
	}

	private void RaiseTemplateCensusUpdated(ETemplateErrorCode aErrorCode) {
		if (OnTemplateCensusUpdated != null) {
			OnTemplateCensusUpdated(aErrorCode);
		}
	}
	#endregion // Census Loading

	#region Fetch Templates Methods
	public void FetchLatestTemplates() {
		if (!m_IsEnabled) {
			RaiseTemplateFilesUpdated(ETemplateErrorCode.TemplateFilesLoadedFaked);
			return;
		}
		
		// Requires a prior census load, because mOldCensusItems and mJSONLoader are set only in
		// LoadCensus.
		ICollection<CensusItem> censusItems = mCensusCache.Cache.Values;
		// ToList forces the lazy filter now, while the snapshot and the cache hold the values to
		// compare.
		List<CensusItem> censusItemsToLoad = FilterNewAndAddedCensusItems(mOldCensusItems, censusItems).ToList();
		IEnumerable<CensusItem> filteredCensusItems = censusItemsToLoad.Where(ci => ci.CensusItemType == "TEMPLATE");
		mLoadingState = mTemplateLoader.Load(filteredCensusItems, mJSONLoader, OnTemplateFilesLoadingComplete, OnTemplateFileLoaded);
	}

	private void OnTemplateFilesLoadingComplete(CensusItemLoader<Template>.ILoadingState aLoadingState) {
		RaiseTemplateFilesUpdated(ETemplateErrorCode.Success);
	}
	
	private void OnTemplateFileLoaded(CensusItem aCensusItem, Template aTemplate) {
		if (aTemplate == null) {
			Logger.Log(ELogCategory.Templates, "Template file could not be loaded (" + aCensusItem + ")", ELogLevel.Warning);
			
			// A failed file cancels the whole batch only if its CName resolves to a type.
			// Otherwise the failure is just logged and loading continues.
			Type templateType = Type.GetType(aCensusItem.CName);
			if (templateType != null) {
				mLoadingState.Cancel();
				RaiseTemplateFilesUpdated(ETemplateErrorCode.TemplateFilesLoadingFailed);
			}
		} else {
			Logger.Log(ELogCategory.Templates, "Template file loaded (" + aCensusItem + ")", ELogLevel.Info);
			RaiseTemplateFileUpdated();
		}
	}

	private void RaiseTemplateFileUpdated() {
		if (OnTemplateSingleFileUpdated != null) {
			OnTemplateSingleFileUpdated();
		}
	}

	private void RaiseTemplateFilesUpdated(ETemplateErrorCode aErrorCode) {
		if (OnTemplateFilesUpdated != null) {
			OnTemplateFilesUpdated(aErrorCode);
		}
	}
	#endregion // fetch templates methods

	#region Check For Update Methods
	public void CheckForUpdates() {
		mPreviousCensusVersion = mCensusVersion;
		// One-shot subscription: OnCheckForUpdates removes itself on its first call, whatever the
		// result.
		OnTemplateCensusUpdated += OnCheckForUpdates;
		FetchLatestTemplateCensus();
	}

	private void OnCheckForUpdates(ETemplateErrorCode aErrorCode) {
		OnTemplateCensusUpdated -= OnCheckForUpdates;
		if (aErrorCode == ETemplateErrorCode.Success) {
			// Any difference counts, not only an increase. Example: previous is -1 after module
			// ready and the server reports 12, so templates reload; a second check still at 12
			// gives NoUpdateRequire. When the system is disabled the version never changes.
			if (mCensusVersion != mPreviousCensusVersion) {
				mPreviousCensusVersion = mCensusVersion;
				RaiseCheckForUpdateComplete(ETemplateErrorCode.UpdateStarted);
				// Subscribed before FetchLatestTemplates so that a result raised during that call
				// is not missed.
				OnTemplateFilesUpdated += OnTemplatesFilesUpdateComplete;
				FetchLatestTemplates();
			} else {
				RaiseCheckForUpdateComplete(ETemplateErrorCode.NoUpdateRequire);
			}
		} else {
			RaiseCheckForUpdateComplete(ETemplateErrorCode.CensusInformationNotFetched);
		}
	}

	private void OnTemplatesFilesUpdateComplete(ETemplateErrorCode aErrorCode) {
		OnTemplateFilesUpdated -= OnTemplatesFilesUpdateComplete;
		
		// Every other code, including TemplateFilesLoadingFailed and TemplateFilesLoadedFaked,
		// becomes UpdateFailed.
		if (aErrorCode == ETemplateErrorCode.Success) {
			RaiseCheckForUpdateComplete(ETemplateErrorCode.UpdateComplete);
		} else {
			RaiseCheckForUpdateComplete(ETemplateErrorCode.UpdateFailed);
		}
	}
	
	private void RaiseCheckForUpdateComplete(ETemplateErrorCode aErrorCode) {
		if (OnCheckForUpdateComplete != null) {
			OnCheckForUpdateComplete(aErrorCode);
		}
	}
	#endregion Check For Update Methods
	
	private string BuildCensusPath(int aCensusVersion) {
		return string.Format(TEMPLATES_CENSUS_FILE_PATH, mTemplateFilesPath, aCensusVersion);
	}
	
	/// <summary>
	/// Keeps items missing from the old snapshot or having a strictly higher version. Example: old
	/// {A:1, B:2} and new {A:2, B:2, C:1} give A and C. ToDictionary needs distinct Ids among the
	/// old items. The Where stays lazy until the caller's ToList.
	/// </summary>
	private IEnumerable<CensusItem> FilterNewAndAddedCensusItems(IEnumerable<CensusItem> aOldCensusItems, IEnumerable<CensusItem> aNewCensusItems) {
		Dictionary<string, int> oldVersionsById = aOldCensusItems.ToDictionary(ci => ci.Id, ci => ci.Version);
		IEnumerable<CensusItem> newAndNewVersionCensusItems = aNewCensusItems.Where(item => {
			int oldVersion;
			if (oldVersionsById.TryGetValue(item.Id, out oldVersion)) {
				return (item.Version > oldVersion);
			}
			return true;
		});
		return newAndNewVersionCensusItems;
	}
}
