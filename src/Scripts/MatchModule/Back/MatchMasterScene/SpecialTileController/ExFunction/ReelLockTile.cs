/*
 * The first landing on a reel locks it in ReelModel and starts either a spin counter or a timer
 * from SpecialTileConfig. Spins skip locked reels, so the reel keeps this tile's value and each
 * later effect pass reaches this tile again to count down. At zero, the reel unlocks with its
 * value cleared. Daubs only report completion.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using BelmeZa;

public class ReelLockTile : AbstractTile
{
	private ReelModel 	mReelModel;
	
	private bool[] 		mLockedReel;
	private int[]		mLockedSpinCount;
	
	public ReelLockTile(ReelModel aReelModel)
	{
		mReelModel = aReelModel;
		mLockedReel = new bool[5];
		mLockedSpinCount = new int[5];
	}
	
	public override void Destroy()
	{
		mReelModel = null;
		base.Destroy();
	}
	
	public override void ProcessEffect(int aReelIndex)
    {
    	if(!mLockedReel[aReelIndex])
    	{
			MatchLauncher.StatsTracker.Devilkins++;
			
    		mLockedReel[aReelIndex] = true;
    	
			AudioManager.Instance.PlaySound(ESoundId.ReelLock);
    		mReelModel.SetReelLockAt(aReelIndex, true);
    		
    		if(mConfig.reelLockSpin > 0)
    		{
    			// For example, with reelLockSpin 3 the next three passes on this reel give 2, 1
    			// and 0, and the third pass unlocks it.
    			mLockedSpinCount[aReelIndex] = mConfig.reelLockSpin;
    		}
			else
			{
    			// Without a spin count the counter stays at 0, so later passes only complete the
    			// effect until the timer unlocks the reel.
    			BelmeZa.MonoSingleton<AppManager>.Instance.StartCoroutine(OnReelUnlockByTime(aReelIndex));
			}
    	}
    	else if(mLockedSpinCount[aReelIndex] > 0)
    	{
    		mLockedSpinCount[aReelIndex]--;
    		
    		if(mLockedSpinCount[aReelIndex] <= 0)
    		{
    			mLockedSpinCount[aReelIndex] = 0;
    			mLockedReel[aReelIndex] = false;
    			
				if(mReelModel != null)
    			{
					AudioManager.Instance.PlaySound(ESoundId.DevilDisappears);
    				mReelModel.SetReelLockAt(aReelIndex, false, true);
    			}
    		}
    	}
    	
    	this.OnEffectComplete();
    }
	
    public override void ProcessDaub(int aReelIndex, int aColumn, int aLine)
    {
		this.OnDaubComplete(aReelIndex);
    }
 	
    private IEnumerator OnReelUnlockByTime(int aIndex)
    {
    	yield return new WaitForSeconds(mConfig.reelLockTime);
		mLockedReel[aIndex] = false;
		
		if(mReelModel != null) {
    		mReelModel.SetReelLockAt(aIndex, false, true);
		}
    }
}
