/*
 * When a reel lands on the bomb tile, the five positions built from that reel index get the bomb
 * glow and the effect completes at once. Daubing dispatches a BombAnimation at the daubed cell and
 * reports the daub done after half a second. When the animation ends, the tile reports the effect
 * complete again.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using BelmeZa;

public class BombTile : AbstractTile
{
	private GridController mGridController;
	private BombAnimation mAnimation;
	
	/// <summary>
	/// Holds the reel of the latest daub, which CompleteDaub reads when its delay ends.
	/// </summary>
	private int mReelIndex;
	
	public BombTile(GridController aGridController)
	{
		mGridController = aGridController;
	}
	
	public override void Destroy()
	{
		mGridController = null;
		base.Destroy();
	}

	public override void ProcessEffect(int aReelIndex)
    {
		MatchLauncher.StatsTracker.UsedBombs++;
		
		AudioManager.Instance.PlaySound(ESoundId.BombReelDrop);
		
		List<GameData.Pos> tPos = new List<GameData.Pos>();
		
		for(int i = 0; i < 5; i++)
		{
			tPos.Add(new GameData.Pos(aReelIndex, i));
		}
		
		mGridController.SetCaseGlow(EGlowType.Bomb, tPos, true);
		
		this.OnEffectComplete();
    }
	
	
	public override void ProcessDaub(int aReelIndex, int aColumn, int aLine)
    {
		mReelIndex = aReelIndex;
		
		mAnimation = new BombAnimation(aColumn, aLine);
		mAnimation.AnimationCompleted += OnAnimationComplete;
        mAnimation.GridController = mGridController;
		DispatchNewAnimation(mAnimation);

        AppManager.Instance.StartCoroutine(CompleteDaub());
    }

    IEnumerator CompleteDaub() { 
        yield return new WaitForSeconds(0.5f);
        OnDaubComplete(mReelIndex);
    }
	
	private void OnAnimationComplete(bool aSuccess)
	{
		// Unsubscribes before dropping the animation, so the animation cannot call back into this
		// tile.
		mAnimation.AnimationCompleted -= OnAnimationComplete;
		mAnimation = null;
		
		OnEffectComplete();
	}
}
