/*
 * Tile effect that blocks new vertical blasts on the dropped reel and batches rocket reels into
 * one RocketAnimation. The first rocket creates the animation and dispatches it either at once or
 * after a full reel spin ends. Rockets that arrive while it exists only queue their reel and
 * complete immediately. When the animation finishes, the first rocket's effect completes and every
 * queued reel is marked used.
 */
using System.Collections.Generic;

using UnityEngine;

using Holoville.HOTween;
using BelmeZa;

public class RocketTile : AbstractTile
{
	private GridController mGridController;
	private RocketAnimation mAnimation;
	private List<int> mPendingRocketAnimation;

	public RocketTile(GridController aGridController)
	{
		mGridController = aGridController;
		mPendingRocketAnimation = new List<int>();
	}

	public override void Destroy()
	{
		mGridController = null;
		mPendingRocketAnimation.Clear();
		mPendingRocketAnimation = null;

		base.Destroy();
	}

	public override void ProcessEffect(int aReelIndex)
	{
		MatchLauncher.StatsTracker.Rockets++;

		MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.RocketReelDrop);

		mGridController.PreventNewBlastOn(EBlastTile.Vertical, aReelIndex);

		mPendingRocketAnimation.Add(aReelIndex);

		if (mAnimation == null)
		{
			// The animation is handed the pending list itself, and later rockets keep appending to
			// that list.
			mAnimation = new RocketAnimation(mPendingRocketAnimation);
			mAnimation.AnimationCompleted += OnAnimationComplete;
			mAnimation.GridController = mGridController;

			if (mGridController.m_ReelController.IsFullSpin)
			{
				mGridController.m_ReelController.OnSpinCompleted += OnSpinCompleted;
			}
			else
			{
				DispatchNewAnimation(mAnimation);
			}
		}
		else
		{
			OnEffectComplete();
		}
	}

	private void OnSpinCompleted()
	{
		mGridController.m_ReelController.OnSpinCompleted -= OnSpinCompleted;

		DispatchNewAnimation(mAnimation);
	}

	public override void ProcessDaub(int aReelIndex, int aColumn, int aLine)
	{
		OnDaubComplete(aReelIndex);
	}

	private void OnAnimationComplete(bool aSuccess)
	{
		mAnimation.AnimationCompleted -= OnAnimationComplete;
		mAnimation = null;

		List<int> lReelList = new List<int>();
		// Copying before clearing lets the loop run over a stable set even if the callbacks below
		// queue new reels.
		lReelList.AddRange(mPendingRocketAnimation);
		mPendingRocketAnimation.Clear();

		OnEffectComplete();
		
		for (int i = 0; i < lReelList.Count; ++i)
		{
			OnReelUse(lReelList[i]);
		}
	}
}
