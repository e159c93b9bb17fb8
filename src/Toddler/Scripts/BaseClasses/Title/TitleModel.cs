/*
 * Runs the title screen's loading. Once the server reports a playable game status, the model
 * becomes ready, and StartLoading then runs three weighted steps in order, each calling back
 * through the handler methods below. There are two progress values: an exact one taken from step
 * progress, and a smoothed one that a coroutine moves toward it each frame for the view. When the
 * smoothed value reaches 1.0, or as soon as any step fails, OnLoadingCompleted fires. A second
 * coroutine cycles the loading phrases while all this runs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;

public class TitleModel : BaseModel, ILoadingStepHandler
{
	/// <summary>
	/// Seconds to wait after the bar is full before announcing completion.
	/// </summary>
	private const float WAIT_DURATION_ONCE_COMPLETED = 0.5f;
	/// <summary>
	/// How far the smoothed bar may rise per frame: from 0 to 1 takes at least 67 frames.
	/// </summary>
	private const float SMOOTH_FILLING_STEP = 0.015f;
	private const float LOADING_TEXT_START_DELAY = 0.5f;
	private const float LOADING_TEXT_INTERVAL = 3.0f;

	// Public enums
	public enum ETitleErrorCode : byte
	{
		Success = 0,
		TemplateFileFailed,
		AssetBundlesFailed,
		NotEnoughDiskSpace,
	}

	// Private members
	private List<AbstractLoadingStep> mLoadingStepList;
	/// <summary>
	/// Cumulative end fraction of each step, in step order; the last entry is the total.
	/// </summary>
	private List<float> mLoadingStepPourcentage;
	private int mLoadingStepIndex;
	/// <summary>
	/// The end fraction of the last step that succeeded, which is where the current step's share
	/// starts.
	/// </summary>
	private float mLastCompletedPourcentage;
	
	private float mLoadingProgress;
	/// <summary>
	/// Only ever increases, moving toward mLoadingProgress and never past it.
	/// </summary>
	private float mSmoothLoadingProgress;
	private IEnumerator mSmoothProgressCoroutine;

	private ETitleErrorCode mErrorCode;
	public event Action<ETitleErrorCode> OnLoadingCompleted;

	private IEnumerator mLoadingTextsCoroutine;
	private string[] mLoadingTextList;
	private int mLoadingTextIndex;
	/// <summary>
	/// True only while RaiseModelUpdated runs for a phrase change.
	/// </summary>
	private bool mIsLoadingTextUpdated;
	private string mCurrentLoadingText;

	private GameStatusHandler mGameStatusHandler;

	// Constructor
	public TitleModel() { }

	// Public methods
	protected override void Destroy()
	{
		OnLoadingCompleted = null;
		// Both coroutines are stopped only while AppManager still exists.
		if(AppManager.IsInstantiated)
		{
			AppManager.Instance.StopCoroutine(mSmoothProgressCoroutine);
			AppManager.Instance.StopCoroutine(mLoadingTextsCoroutine);
		}
		mSmoothProgressCoroutine = null;
		mLoadingTextsCoroutine = null;
		if (mGameStatusHandler != null)
		{
			mGameStatusHandler.Destroy();
		}
	}

	public override void Initialize()
	{
	}

	public override void FetchRequiredData()
	{
		AudioManager.Instance.PlayMusic(ESoundId.LoadingLoop);
		CreateLoadingSteps();
		CalculateLoadingStepsPourcentage();
		CreateLoadingTexts();
		LaunchLoadingTexts();

		// The loading starts once the server says this version is playable.
		mGameStatusHandler = new GameStatusHandler();
		// A status that is found and a status that is updated go to the same check, so a game that
		// becomes playable later still starts.
		mGameStatusHandler.OnGameStatusFound += OnGameStatusFound;
		mGameStatusHandler.OnGameStatusUpdated += OnGameStatusFound;
		mGameStatusHandler.FindGameStatus();
	}

	private void OnGameStatusFound(GameStatusHandler aGameStatusHandler)
	{
		// A game that is not playable leaves the model not ready until a later update says it is.
		if (aGameStatusHandler.IsGamePlayable)
		{
			OnRequiredDataFetched();
		}
	}

	private void CreateLoadingSteps()
	{
		mLoadingStepList = new List<AbstractLoadingStep>();
		// Weights 20, 80 and 10 sum to 110, giving cumulative ends of about 0.182, 0.909 and 1.0.
		mLoadingStepList.Add(new TemplatesLoadingStep(this, 20));
		mLoadingStepList.Add(new AssetBundlesLoadingStep(this, 80));
		mLoadingStepList.Add(new OpenBundlesLoadingStep(this, 10));
	}

	private void CalculateLoadingStepsPourcentage()
	{
		// Step 1 : Calculate weight sum
		int weightSum = 0;
		int length = mLoadingStepList.Count;
		mLoadingStepPourcentage = new List<float>(length);
		for (int i = 0; i < length; i++)
		{
			weightSum += mLoadingStepList[i].Weight;
		}

		// Step 2 : Calculate loading percentage of each loading step
		float firstValue = 0.0f;
		for (int i = 0; i < length; i++)
		{
			// Each step's weight divided by the total weight is its share of the bar; it is added
			// to the running total of the shares before it.
			float currentValue = (float) (mLoadingStepList[i].Weight) / (float) (weightSum);
			mLoadingStepPourcentage.Add(firstValue + currentValue);
			firstValue += currentValue;
		}
	}

	private void CreateLoadingTexts()
	{
		mLoadingTextList = new string[16];
		for (int i = 0; i < 16; i++)
		{
			// The phrase keys are numbered from 1 to 16.
			mLoadingTextList[i] = ELoadingphrasesStringId.GetString("loadingphrase_phrase_" + (i + 1));
		}
	}

	private void LaunchLoadingTexts()
	{
		// The integer Random.Range excludes its upper bound, so the first phrase shown has an
		// index from 0 to 14.
		mLoadingTextIndex = UnityEngine.Random.Range(0, mLoadingTextList.Length-1);
		mCurrentLoadingText = mLoadingTextList[mLoadingTextIndex];
		mLoadingTextsCoroutine = DisplayLoadingTextsCoroutine();
		AppManager.Instance.StartCoroutine(mLoadingTextsCoroutine);
	}

	private IEnumerator DisplayLoadingTextsCoroutine()
	{
		while (true)
		{
			// The first change comes after 3.5 seconds; each later change comes 4 seconds after
			// the one before, because the 0.5 s wait at the end of the loop adds to the next 3.5
			// s.
			yield return new WaitForSeconds(LOADING_TEXT_START_DELAY);
			yield return new WaitForSeconds(LOADING_TEXT_INTERVAL);
			mLoadingTextIndex++;
			// After the last phrase, the index wraps back to the first.
			if (mLoadingTextIndex == mLoadingTextList.Length)
			{
				mLoadingTextIndex = 0;
			}

			mCurrentLoadingText = mLoadingTextList[mLoadingTextIndex];
			// The flag is true only during this notification, so a view sees a phrase change once
			// and treats other updates as progress only.
			mIsLoadingTextUpdated = true;
			RaiseModelUpdated();
			mIsLoadingTextUpdated = false;

			yield return new WaitForSeconds(LOADING_TEXT_START_DELAY);
		}
	}

	public float LoadingProgress { get{ return mLoadingProgress; } }
	public float SmoothLoadingProgress { get { return mSmoothLoadingProgress; } }
	public bool IsLoadingTextUpdated { get { return mIsLoadingTextUpdated; } }
	public string LoadingText { get { return mCurrentLoadingText; } }

	#region AbstractLoadingStepHandler

	public void OnLoadingStepProgress(AbstractLoadingStep aLoadingStep)
	{
		// Maps the step's progress into its slice of the bar: for the second step at 0.5, the
		// result is 0.182 + (0.909 − 0.182) × 0.5, or about 0.545.
		float a = (mLoadingStepPourcentage[mLoadingStepIndex] - mLastCompletedPourcentage);
		float b = a * aLoadingStep.Progress;
		mLoadingProgress = mLastCompletedPourcentage + b;
	}
	
	public void OnLoadingStepCompleted(AbstractLoadingStep aLoadingStep, ETitleErrorCode aErrorCode)
	{
		// A failure is logged and reported at once, with no wait for the smoothed bar. The step
		// index is not moved, so the next StartLoading runs the failed step again.
		if (aErrorCode != ETitleErrorCode.Success)
		{
			AbstractLoadingStep loadingStep = mLoadingStepList[mLoadingStepIndex];
			string gbiTrackingName = loadingStep.TrackingName + "Failed";
			Dictionary<string, object> extensionData = VELNOROHandler.GetSharedExtensionData();
			extensionData.Add("step", gbiTrackingName);
			AdModule.Instance.PellaNoBI.LogEvent(EGHBIEvent.Loading, gbiTrackingName, "-", "-", extensionData);
			mErrorCode = aErrorCode;
			RaiseLoadingCompleted();
		}
		else
		{
			// On success the bar is set to the step's exact end value, and the next step is
			// launched.
			mLastCompletedPourcentage = mLoadingStepPourcentage[mLoadingStepIndex];
			mLoadingProgress = mLastCompletedPourcentage;
			CloseLoadingStep();
		}
	}

	#endregion

	public void StartLoading()
	{
		// Stops the previous smoothing coroutine, so a retry does not leave two of them running.
		if (mSmoothProgressCoroutine != null)
		{
			AppManager.Instance.StopCoroutine(mSmoothProgressCoroutine);
		}
		mSmoothProgressCoroutine = UpdateProgressSmoothlyCoroutine();
		AppManager.Instance.StartCoroutine(mSmoothProgressCoroutine);

		// The exact value drops to 0 until the relaunched step reports, but the smoothed value
		// only rises, so the bar keeps its place.
		mLoadingProgress = 0.0f;
		mErrorCode = ETitleErrorCode.Success;
		RaiseModelUpdated();

		LaunchNextLoadingStep();
	}

	private IEnumerator UpdateProgressSmoothlyCoroutine()
	{
		// This loop ends only when the smoothed value reaches 1.0, which requires the exact value
		// to reach 1.0 after the last step.
		while (mSmoothLoadingProgress < 1.0f)
		{
			if (mSmoothLoadingProgress < mLoadingProgress)
			{
				mSmoothLoadingProgress += SMOOTH_FILLING_STEP;
				if (mSmoothLoadingProgress > mLoadingProgress)
				{
					mSmoothLoadingProgress = mLoadingProgress;
				}
				RaiseModelUpdated();
			}
			yield return null;
		}
		CompleteLoadingProcess();
	}

	private void LaunchNextLoadingStep()
	{
		AbstractLoadingStep loadingStep = mLoadingStepList[mLoadingStepIndex];
		string gbiTrackingName = loadingStep.TrackingName + "Start";
		Dictionary<string, object> extensionData = VELNOROHandler.GetSharedExtensionData();
		extensionData.Add("step", gbiTrackingName);
		AdModule.Instance.PellaNoBI.LogEvent(EGHBIEvent.Loading, gbiTrackingName, "-", "-", extensionData);

		loadingStep.Execute();
	}

	private void CloseLoadingStep()
	{
		AbstractLoadingStep loadingStep = mLoadingStepList[mLoadingStepIndex];
		string gbiTrackingName = loadingStep.TrackingName + "End";
		Dictionary<string, object> extensionData = VELNOROHandler.GetSharedExtensionData();
		extensionData.Add("step", gbiTrackingName);
		AdModule.Instance.PellaNoBI.LogEvent(EGHBIEvent.Loading, gbiTrackingName, "-", "-", extensionData);

		mLoadingStepIndex++;
		// After the last step nothing further is launched; the smoothing coroutine then completes
		// the loading.
		if (mLoadingStepIndex < mLoadingStepList.Count)
		{
			LaunchNextLoadingStep();
		}
	}

	private void CompleteLoadingProcess()
	{
		// Completion is announced half a second after the bar is full.
		AppManager.Instance.DelayCall(RaiseLoadingCompleted, WAIT_DURATION_ONCE_COMPLETED);
	}

	private void RaiseLoadingCompleted()
	{
		// With no subscriber, completion is dropped.
		if (OnLoadingCompleted != null)
		{
			OnLoadingCompleted(mErrorCode);
		}
	}
}
