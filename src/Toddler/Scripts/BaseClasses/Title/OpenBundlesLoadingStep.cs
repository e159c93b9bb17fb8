/*
 * When asset bundles are in use, this step builds a fixed list of bundle names and opens them one
 * after another in a coroutine, publishing the fraction opened after each so the handler can move
 * the loading bar. The atlas and reward texture names get the current definition appended, while
 * the sprite and sound names are used as written. Once the list is done, or at once if the list is
 * empty, it loads two sound banks and then reports completion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;

public class OpenBundlesLoadingStep : AbstractLoadingStep
{
	// Private members
	private List<string> mBundleToOpenNameList;
	/// <summary>
	/// Index of the next bundle to open, and also the number already opened, which is the numerator
	/// of the progress fraction.
	/// </summary>
	private int mCurrentIndex;

	// Constructor
	public OpenBundlesLoadingStep(ILoadingStepHandler aLoadingStepHandler, int aStepWeight) : base(aLoadingStepHandler, aStepWeight) { }
	
	// Public properties and methods
	public override string TrackingName { get { return "OpenBundles"; } }

	/// <summary>
	/// Rebuilds the name list on every call, then hands the work to a coroutine, so this method
	/// returns before any bundle is open.
	/// </summary>
	public override void Execute()
	{
		mBundleToOpenNameList = new List<string>();
		// Without asset bundles the list stays empty, so the coroutine skips the loop, sends no
		// progress update and goes straight to the sound banks.
		if (AssetBundleManager.Instance.IsUsingAssetBundles)
		{
			// The appended definition picks the atlas variant that matches the resolution
			// NGUIRetinaManager currently uses.
			mBundleToOpenNameList.Add("AtlasCloud" + NGUIRetinaManager.Instance.CurrentDefUsed);
			mBundleToOpenNameList.Add("AtlasInGame" + NGUIRetinaManager.Instance.CurrentDefUsed);
			mBundleToOpenNameList.Add("AtlasFTUE" + NGUIRetinaManager.Instance.CurrentDefUsed);
			// This name and every sound name below are used without the definition suffix.
			mBundleToOpenNameList.Add("MultiSpriteGameHD");
			mBundleToOpenNameList.Add("RingosRewardTexture" + NGUIRetinaManager.Instance.CurrentDefUsed);
			mBundleToOpenNameList.Add("SoundMusicDrumroll");
			mBundleToOpenNameList.Add("SoundMusicInGameLevel1");
			mBundleToOpenNameList.Add("SoundMusicInGameLevel2");
			mBundleToOpenNameList.Add("SoundMusicInGameLevel3");
			mBundleToOpenNameList.Add("SoundMusicInGameOutroLost");
			mBundleToOpenNameList.Add("SoundMusicInGameOutroPending");
			mBundleToOpenNameList.Add("SoundMusicInGameOutroWin");
			mBundleToOpenNameList.Add("SoundMusicMenuLoop");
			mBundleToOpenNameList.Add("SoundMusicOutroWinTailLoop");
			mBundleToOpenNameList.Add("SoundSFXBlast1");
			mBundleToOpenNameList.Add("SoundSFXBlast2");
			mBundleToOpenNameList.Add("SoundSFXBlast3");
			mBundleToOpenNameList.Add("SoundSFXBlast4");
			mBundleToOpenNameList.Add("SoundSFXBlockerAdd");
			mBundleToOpenNameList.Add("SoundSFXBlockerDestroy");
			mBundleToOpenNameList.Add("SoundSFXBombExplo");
			mBundleToOpenNameList.Add("SoundSFXBombReelDrop");
			mBundleToOpenNameList.Add("SoundSFXBoostMax");
			mBundleToOpenNameList.Add("SoundSFXBoostReset");
			mBundleToOpenNameList.Add("SoundSFXBoostTickAppears");
			mBundleToOpenNameList.Add("SoundSFXCascadeTileFill");
			mBundleToOpenNameList.Add("SoundSFXCellLock");
			mBundleToOpenNameList.Add("SoundSFXChallengeSpinClick");
			mBundleToOpenNameList.Add("SoundSFXChallengeSpinIndex");
			mBundleToOpenNameList.Add("SoundSFXChallengeSpinResult");
			mBundleToOpenNameList.Add("SoundSFXClickGo");
			mBundleToOpenNameList.Add("SoundSFXClickMatch");
			mBundleToOpenNameList.Add("SoundSFXClickPlay");
			mBundleToOpenNameList.Add("SoundSFXCountdown");
			mBundleToOpenNameList.Add("SoundSFXDaub");
			mBundleToOpenNameList.Add("SoundSFXDeleteClick");
			mBundleToOpenNameList.Add("SoundSFXDevilDisappears");
			mBundleToOpenNameList.Add("SoundSFXGenericClick");
			mBundleToOpenNameList.Add("SoundSFXInGameIntro");
			mBundleToOpenNameList.Add("SoundSFXJokerReelDrop");
			mBundleToOpenNameList.Add("SoundSFXMenuChallangeSend");
			mBundleToOpenNameList.Add("SoundSFXMenuLevelUp");
			mBundleToOpenNameList.Add("SoundSFXMenuSlide");
			mBundleToOpenNameList.Add("SoundSFXPatternComplete");
			mBundleToOpenNameList.Add("SoundSFXPowerUpSelectArrows");
			mBundleToOpenNameList.Add("SoundSFXPowerupSelectMultiplier");
			mBundleToOpenNameList.Add("SoundSFXPowerupSelectStars");
			mBundleToOpenNameList.Add("SoundSFXPowerupSelectVision");
			mBundleToOpenNameList.Add("SoundSFXPurchaseConfirm");
			mBundleToOpenNameList.Add("SoundSFXPurchaseRequest");
			mBundleToOpenNameList.Add("SoundSFXReelLock");
			mBundleToOpenNameList.Add("SoundSFXResultsCountup");
			mBundleToOpenNameList.Add("SoundSFXResultsPlayersSlideIn");
			mBundleToOpenNameList.Add("SoundSFXRocketExplo");
			mBundleToOpenNameList.Add("SoundSFXRocketLaunch");
			mBundleToOpenNameList.Add("SoundSFXRocketReelDrop");
			mBundleToOpenNameList.Add("SoundSFXSlingoDouble");
			mBundleToOpenNameList.Add("SoundSFXSlingoQuad");
			mBundleToOpenNameList.Add("SoundSFXSlingoSingle");
			mBundleToOpenNameList.Add("SoundSFXSlingoTriple");
			mBundleToOpenNameList.Add("SoundSFXSpinClick");
			mBundleToOpenNameList.Add("SoundSFXSpinIndex");
			mBundleToOpenNameList.Add("SoundSFXSpinLoop");
			mBundleToOpenNameList.Add("SoundSFXSpinRespin");
			mBundleToOpenNameList.Add("SoundSFXSuperJokerReelDrop");
			mBundleToOpenNameList.Add("SoundSFXTimerAdd");
			mBundleToOpenNameList.Add("SoundSFXTimerPause");
			mBundleToOpenNameList.Add("SoundSFXTimerRestart");
			mBundleToOpenNameList.Add("SoundSFXTimerSubstract");
			mBundleToOpenNameList.Add("SoundSFXTimesUp");
			mBundleToOpenNameList.Add("SoundSFXTransitionLevel3");
		}

		// The coroutine runs through AppManager, and the result reaches the handler later through
		// NotifyLoadingStepCompleted.
		AppManager.Instance.StartCoroutine(OpenBundlesCoroutine());
	}

	private IEnumerator OpenBundlesCoroutine()
	{
		// The count is read once, and the loop ends when the index reaches it.
		int length = mBundleToOpenNameList.Count;
		while (mCurrentIndex < length)
		{
			string bundleName = mBundleToOpenNameList[mCurrentIndex];
			// The index only moves on once this yield resumes, so each bundle is opened strictly
			// after the one before it.
			yield return ResourcesLoader.Instance.OpenBundle(bundleName);
			
			mCurrentIndex++;
			// Progress is the share of bundles opened so far: with the 71 names above, it is 1/71
			// (about 0.014) after the first and 1.0 after the last.
			mProgress = (float) (mCurrentIndex) / (float) (length);
			NotifyLoadingStepUpdated();
		}

		// The two sound banks load after every bundle is open and do not change the progress
		// value.
		yield return AudioManager.Instance.LoadSoundBank(SoundPrefab.BasicMusicKit.ToRData(), null);
		yield return AudioManager.Instance.LoadSoundBank(SoundPrefab.BasicUIKit.ToRData(), null);
		
		// Success is the only result this step reports.
		NotifyLoadingStepCompleted(TitleModel.ETitleErrorCode.Success);
	}
}
