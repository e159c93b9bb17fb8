/*
 * Tile effect that flies a trail from the dropped reel to the timer label and then adds configured
 * seconds to the game timer. The effect completes at once, but the time is granted later. The
 * first trail to land plays a shared explosion and adds time when it ends, while trails that land
 * during that explosion add their time immediately.
 */
using UnityEngine;

using Holoville.HOTween;
using BelmeZa;

public class TimeAddTile : AbstractTile
{
	private const float ANIMTION_TIME = 0.5f;

	/// <summary>
	/// Shared by every instance, so the prefab data is looked up only once.
	/// </summary>
	private static RData mCachedRData = null;

	private ReelView mReelView;
	private PoolGroup mGameGridPool;
	private MultiSpriteBehavior mExplosion;

	/// <summary>
	/// Reel of the trail that started the current explosion; it is read when the explosion ends.
	/// </summary>
	private int mReelNumber;

	public TimeAddTile(ReelView aReelView)
	{
		mReelView = aReelView;
		mGameGridPool = SlingoPoolManager.Instance.GetPoolGroup("GameGrid");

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
		MatchLauncher.StatsTracker.TimeAdds++;

		PlayAnimation(aReelIndex);

		MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.TimerAdd);

		OnEffectComplete();
	}

	public override void ProcessDaub(int aReelIndex, int aColumn, int aLine)
	{
		OnDaubComplete(aReelIndex);
	}

	private void PlayAnimation(int aReelIndex)
	{
		Vector3 lReelPosition = mReelView.GetReelScreenPositionAt(aReelIndex);

		GameObject lCoin = GameFXManager.Instance.PlayGameFX(EUIFX.TimerTrail, lReelPosition, 1.5f);
		lCoin.transform.localScale = Vector3.one;

		TweenParms lTweenParms = new TweenParms();

		lTweenParms.AutoKill(true);

		lTweenParms.Prop("position", mReelView.m_GameView.m_TimerLabel.transform.position);
		lTweenParms.Ease(EaseType.Linear);
		lTweenParms.OnComplete(() =>
		{
			// Only one explosion plays at a time, and this branch hands its reel to
			// OnExplosionComplete.
			if (mExplosion == null)
			{
				mReelNumber = aReelIndex;
				OnTrailComplete();
			}
			else
			{
				ApplyTimeAdd(aReelIndex);
			}
		});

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

		ApplyTimeAdd(mReelNumber);
	}

	private void ApplyTimeAdd(int aReelIndex)
	{
		// Time is granted and the reel marked used only while the countdown has not run out, so a
		// tile that lands after time is up has no effect.
		if (AbstractSingleton<GameTimerController>.Instance.GameTimer.RemainingMilliseconds > 0)
		{
			// The configured seconds are multiplied by SECOND_TO_MILLISECOND because GameTimer
			// works in milliseconds.
			AbstractSingleton<GameTimerController>.Instance.GameTimer.AddTime(mConfig.timeAdd * SECOND_TO_MILLISECOND);

			OnReelUse(aReelIndex);
		}
	}
}
