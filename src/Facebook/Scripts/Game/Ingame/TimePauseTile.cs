/*
 * Tile effect that flies a trail to the timer label and then freezes the countdown for configured
 * seconds. Seconds from tiles whose trails land while an explosion plays are summed and added to
 * the target when it ends. The first pause stops the timer via Pause(false) and starts a coroutine
 * that counts frame time up to the target. Pauses stacked during a countdown extend it rather than
 * starting another.
 */
using System.Collections;
using UnityEngine;
using Holoville.HOTween;
using BelmeZa;

public class TimePauseTile : AbstractTile
{
	private const float ANIMTION_TIME = 0.5f;

	private static RData mCachedRData = null;

	private ReelView mReelView;
	private PoolGroup mGameGridPool;
	private MultiSpriteBehavior mExplosion;

	private int mReelNumber;

	/// <summary>
	/// Seconds the current countdown must reach; zero means no pause is active.
	/// </summary>
	private int mTargetSecondsToReach;
	private int mSecondsToAddPerPause;
	/// <summary>
	/// Set when a tile arrives with no countdown running, and consumed when the explosion ends.
	/// </summary>
	private bool mIsPauseRequired;
	private int mSecondsToAddTotal;

	private float mCurrentProgress;

	public TimePauseTile(ReelView aReelView)
	{
		mReelView = aReelView;
		mGameGridPool = SlingoPoolManager.Instance.GetPoolGroup("GameGrid");
		mSecondsToAddPerPause = mConfig.timePause;

		if (mCachedRData == null)
		{
			mCachedRData = SlingoPoolManager.Instance.GetRData("Prefabs/Game/Animation", "TimerAnimation", typeof(GameObject));
		}
	}
	
	public override void Destroy()
	{
		if (mExplosion != null)
		{
			mGameGridPool.ReleaseInstance(mExplosion.gameObject);
			mExplosion = null;
		}
		
		mReelView = null;
		mGameGridPool = null;

		base.Destroy();
	}
	
	public override void ProcessEffect(int aReelIndex)
	{
		MatchLauncher.StatsTracker.TimePauses++;

		PlayAnimation(aReelIndex);

		MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.TimerPause);

		mReelNumber = aReelIndex;

		OnEffectComplete();
	}

	public override void ProcessDaub(int aReelIndex, int aColumn, int aLine)
	{
		OnDaubComplete(aReelIndex);
	}

	private IEnumerator OnTimerPauseEnd()
	{
		// Progress grows only while the menu pause is off, so time spent in the menu does not
		// shorten the freeze.
		while (mCurrentProgress < mTargetSecondsToReach)
		{
			yield return new WaitForEndOfFrame();

			if (AbstractSingleton<GameTimerController>.Instance.IsGamePaused)
			{
			}
			else
			{
				mCurrentProgress += Time.deltaTime;
			}
		}

		mCurrentProgress = 0.0f;
		mTargetSecondsToReach = 0;

		MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.TimerRestart);

		// Passing false clears only the time-pause flag, so the timer stays stopped if the menu is
		// still paused.
		AbstractSingleton<GameTimerController>.Instance.Resume(false);
	}

	private void PlayAnimation(int aReelIndex)
	{
		Vector3 lReelPosition = mReelView.GetReelScreenPositionAt(aReelIndex);

		GameObject lCoin = GameFXManager.Instance.PlayGameFX(EUIFX.TimerTrail, lReelPosition, 1.5f);
		lCoin.transform.localScale = Vector3.one;

		if (!mIsPauseRequired)
		{
			// Example with timePause 5: the first tile sees target 0 and requests a pause. A
			// second tile during that countdown sees target 5, so its 5 seconds are added without
			// a new pause and the countdown runs to 10.
			mIsPauseRequired = mTargetSecondsToReach == 0;
		}

		mSecondsToAddTotal += mSecondsToAddPerPause;

		TweenParms lTweenParms = new TweenParms();
		
		lTweenParms.AutoKill(true);
		
		lTweenParms.Prop("position", mReelView.m_GameView.m_TimerLabel.transform.position);
		lTweenParms.Ease(EaseType.Linear);
		lTweenParms.OnComplete(OnTrailComplete);
		
		HOTween.To(lCoin.transform, ANIMTION_TIME, lTweenParms);
	}

	private void OnTrailComplete()
	{
		
		if (mExplosion == null)
		{
			GameObject lGameObject = mGameGridPool.GetInstance(mCachedRData, mReelView.m_GameView.m_AnimationContainer);
			mExplosion = lGameObject.GetComponent<MultiSpriteBehavior>();
			mExplosion.transform.position = mReelView.m_GameView.m_TimerLabel.transform.position;
			
			mExplosion.AddLastFrameTriggeredEvent(OnExplosionComplete);
			
			mExplosion.SetFrame(0);
			mExplosion.Play(AnimationController.PlayMode.PLAYMODE_ONCE);
		}
	}
	
	private void OnExplosionComplete()
	{
		if (mExplosion != null)
		{
			mExplosion.RemoveLastFrameTriggeredEvent(OnExplosionComplete);
			
			mGameGridPool.ReleaseInstance(mExplosion.gameObject);
			mExplosion = null;
		}
		
		mTargetSecondsToReach += mSecondsToAddTotal;
		mSecondsToAddTotal = 0;

		if (mIsPauseRequired)
		{
			AbstractSingleton<GameTimerController>.Instance.Pause(false);
			MonoSingleton<AppManager>.Instance.StartCoroutine(OnTimerPauseEnd());
			mIsPauseRequired = false;
		}
		
		OnEffectComplete();
		OnReelUse(mReelNumber);
	}
}
