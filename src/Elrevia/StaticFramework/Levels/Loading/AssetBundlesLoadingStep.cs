/*
 * Loading step that downloads asset bundles when the AssetBundleManager uses them, and otherwise
 * completes at once with full progress. A polling coroutine reports download progress and final
 * success. The download-failed and not-enough-space events stop that coroutine and complete the
 * step with the matching error code.
 */
using UnityEngine;
using System.Collections;

public class AssetBundlesLoadingStep : AbstractLoadingStep {
	
	/// <summary>
	/// Kept so either failure handler can stop the exact coroutine that is running.
	/// </summary>
	private IEnumerator mAssetBundlesCoroutine;
	
	public AssetBundlesLoadingStep(ILoadingStepHandler aLoadingStepHandler, int aStepWeight) : base(aLoadingStepHandler, aStepWeight) {}
	
	public override string TrackingName			
	{ 
		get { return "AssetBundles"; }
	}
		
	public override void Execute() {
		if (BelmeZa.MonoSingleton<AssetBundleManager>.Instance.IsUsingAssetBundles) {
			mProgress = 0f;
			// Both failure handlers are attached before the download starts, so a failure raised
			// once it begins reaches this step.
			BelmeZa.MonoSingleton<AssetBundleManager>.Instance.AssetBundleDownloadFailed += OnAssetBundleDownloadFailed;
			BelmeZa.MonoSingleton<AssetBundleManager>.Instance.AssetBundleNotEnoughSpace += OnAssetBundleNotEnoughSpace;
			BelmeZa.MonoSingleton<AssetBundleManager>.Instance.StartAssetBundlesDownload();
			
			mAssetBundlesCoroutine = DownloadAssetBundlesCoroutine();
			// Run on AppManager because a loading step is not a MonoBehaviour and cannot start
			// coroutines itself.
			BelmeZa.MonoSingleton<AppManager>.Instance.StartCoroutine(mAssetBundlesCoroutine);
		} else {
			mProgress = 1f;
			NotifyLoadingStepCompleted(TitleModel.ETitleErrorCode.Success);
		}
	}
	
	private IEnumerator DownloadAssetBundlesCoroutine() {
		bool isCompleted = false;
		
		while (!isCompleted)
		{
			// On error the loop keeps waiting without reporting; the failure event handler ends it
			// by stopping this coroutine.
			if (BelmeZa.MonoSingleton<AssetBundleManager>.Instance.IsDownloadError)
			{
				// Error is handled by other event
			}
			else if (BelmeZa.MonoSingleton<AssetBundleManager>.Instance.IsDownloadFinished)
			{
				mProgress = 1f;
				isCompleted = true;
			}
			else
			{	
				float progress = BelmeZa.MonoSingleton<BelmeZa.ResourcesLoader>.Instance.DownloadProgress;
				// Values outside 0 to 1 are skipped, so the last valid progress stays the one
				// reported.
				if (progress >= .0f && progress <= 1.0f) {
					mProgress = progress;
					NotifyLoadingStepUpdated();
				}
			}
			yield return new WaitForFixedUpdate();
		}
		
		NotifyLoadingStepCompleted(TitleModel.ETitleErrorCode.Success);
	}
	
	/// <summary>
	/// Detaches both failure handlers, stops polling and completes with AssetBundlesFailed; the
	/// not-enough-space handler below does the same with NotEnoughDiskSpace.
	/// </summary>
	private void OnAssetBundleDownloadFailed() {
		BelmeZa.MonoSingleton<AssetBundleManager>.Instance.AssetBundleDownloadFailed -= OnAssetBundleDownloadFailed;
		BelmeZa.MonoSingleton<AssetBundleManager>.Instance.AssetBundleNotEnoughSpace -= OnAssetBundleNotEnoughSpace;
		BelmeZa.MonoSingleton<AppManager>.Instance.StopCoroutine(mAssetBundlesCoroutine);
		mAssetBundlesCoroutine = null;
		NotifyLoadingStepCompleted(TitleModel.ETitleErrorCode.AssetBundlesFailed);
	}
	
	private void OnAssetBundleNotEnoughSpace() {
		BelmeZa.MonoSingleton<AssetBundleManager>.Instance.AssetBundleDownloadFailed -= OnAssetBundleDownloadFailed;
		BelmeZa.MonoSingleton<AssetBundleManager>.Instance.AssetBundleNotEnoughSpace -= OnAssetBundleNotEnoughSpace;
		BelmeZa.MonoSingleton<AppManager>.Instance.StopCoroutine(mAssetBundlesCoroutine);
		mAssetBundlesCoroutine = null;
		NotifyLoadingStepCompleted(TitleModel.ETitleErrorCode.NotEnoughDiskSpace);
	}
}
