/*
 * Holds the state of five reels and drives their spin cycle. A spin clears each unlocked reel,
 * draws its new result from the drop at once and raises OnReelSpin. A coroutine on the AppManager
 * later clears the spinning flags and raises OnReelUpdate, which is when listeners show the
 * results. A full spin reveals the reels left to right with a stagger and ends with
 * RaiseModelUpdated, while a single-reel respin reveals only that reel. Bonus and malus modifiers
 * are folded into the drop weights once in Initialize, and every spin skips locked reels.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using BelmeZa;

public class ReelModel : BaseModel
{
	/// <summary>
	/// Raised with a reel index when a reveal coroutine clears that reel's spinning flag, which
	/// means its stored result should now be shown.
	/// </summary>
	public event Action<int>	OnReelUpdate;
	/// <summary>
	/// Raised on every SetReelLockAt call, for both locking and unlocking.
	/// </summary>
	public event Action<int>	OnReelLock;
	/// <summary>
	/// Raised when a reel starts spinning, after its new result is already stored.
	/// </summary>
	public event Action<int>	OnReelSpin;
	
	private const float	SPIN_DELAY			= 0.75f;
	/// <summary>
	/// Sets the gap between reveals in a full spin and the polling step while paused. Together with
	/// SPIN_DELAY, the fifth reel appears 0.75 + 4 × 0.1 = 1.15 s after the spin.
	/// </summary>
	private const float	DELAY_BETWEEN_SPIN	= 0.1f;
	
	private IReelDrop		mDrop;
	private ReelTile[]		mReel;
	
	/// <summary>
	/// Handles of pending single-reel reveals. SpinReel stops and clears them so that an earlier
	/// respin cannot reveal a reel during the new spin.
	/// </summary>
	private List<Coroutine> mUpdateCoroutineList;
	/// <summary>
	/// Only the full-spin reveal loop reads this flag, and it stalls between reels while the flag
	/// is true.
	/// </summary>
	private bool			mIsPaused;
	
	public ReelModel()
	{
	}
	
	public override void Initialize()
	{
		mUpdateCoroutineList = new List<Coroutine>();
		
		// The drop must exist before ProcessBonus and ProcessMalus adjust its weights.
		mDrop = new ReelDrop();
		
		this.ProcessBonus();
		this.ProcessMalus();
		
		mReel = new ReelTile[5];
		
		for(int i = 0; i < 5; i++)
		{
			ReelTile tTile = new ReelTile();
			
			// A value of -1 with an empty type marks a reel with no result. IsSpinning starts
			// true, so GetIsReelAvailable reports no reel usable before the first reveal.
			tTile.Value = -1;
			tTile.TypeValue = string.Empty;
			tTile.Reserved = false;
			tTile.IsLocked = false;
			tTile.IsSpinning = true;
			
			mReel[i] = tTile;
		}

		mIsPaused = false;
	}
	
	protected override void Destroy()
	{
		mDrop.Destroy();
		mDrop = null;
		mReel = null;
	}
	
	public int GetReelValueAt(int aIndex)
	{
		return mReel[aIndex].Value;
	}
	
	public string GetReelTypeValueAt(int aIndex)
	{
		return mReel[aIndex].TypeValue;
	}
	
	public bool GetReelReservationAt(int aIndex)
	{
		return mReel[aIndex].Reserved;
	}
	
	/// <summary>
	/// A reel is usable only when all three flags (reserved, locked, spinning) are clear.
	/// </summary>
	public bool GetIsReelAvailable(int aIndex)
	{
		ReelTile tReelTile = mReel[aIndex];
		return (!tReelTile.Reserved) && (!tReelTile.IsLocked) && (!tReelTile.IsSpinning);
	}
	
	public bool GetReelLock(int aIndex)
	{
		return mReel[aIndex].IsLocked;
	}
	
	public bool GetReelSpinning(int aIndex)
	{
		return mReel[aIndex].IsSpinning;
	}

	public void SetPause(bool pause) {
		mIsPaused = pause;
	}
	
	public void SetReelReservationAt(int aIndex, bool aReservationStatus)
	{
		mReel[aIndex].Reserved = aReservationStatus;
	}
	
	/// <summary>
	/// The stored result is cleared only when unlocking with aRemoveValue; locking never touches
	/// the result.
	/// </summary>
	public void SetReelLockAt(int aIndex, bool aLockStatus, bool aRemoveValue = false)
	{
		mReel[aIndex].IsLocked = aLockStatus;
		
		if(aRemoveValue && !aLockStatus)
		{
			ReelTile tReel = mReel[aIndex];
			
			tReel.Value = -1;
			tReel.TypeValue = string.Empty;
		}
		
		if(OnReelLock != null)
		{
			OnReelLock(aIndex);
		}
	}
	
	/// <summary>
	/// Starts a full spin in three steps: it stops pending single-reel reveals, gives every
	/// unlocked reel a new result at once, then starts one coroutine that reveals all five reels.
	/// That coroutine is not added to mUpdateCoroutineList, so a later SpinReel does not stop it.
	/// </summary>
	public void SpinReel()
	{
		AudioManager.Instance.PlaySound(ESoundId.SpinClick);
		for(int i = 0; i < mUpdateCoroutineList.Count; i++) {
			AppManager.Instance.StopCoroutine(mUpdateCoroutineList[i]);
		}
		mUpdateCoroutineList.Clear();
		for(int i = 0; i < 5; i++)
		{
			if(!mReel[i].IsLocked)
			{
				DoSpinProcess(i);
			}
		}
		
		AppManager.Instance.StartCoroutine(this.DispatchUpdate());
	}
	
	public void SpinReelAt(int aIndex)
	{
		// A locked reel is ignored, with no sound and no events.
		if(mReel[aIndex].IsLocked)
		{
			return;
		}
		
		this.DoSpinProcess(aIndex);
		AudioManager.Instance.PlaySound(ESoundId.SpinRespin);
		// The handle is kept so that SpinReel can cancel this reveal.
		mUpdateCoroutineList.Add(AppManager.Instance.StartCoroutine(DispatchUpdate(aIndex)));
	}

	private void DoSpinProcess(int aIndex)
	{
		// ReelTile is a class, so changes made through this local change the array entry itself.
		ReelTile tReel = mReel[aIndex];
		
		tReel.Value = -1;
		tReel.TypeValue = string.Empty;
		
		tReel.Reserved = false;
		tReel.IsSpinning = true;
		
		GameData.ReelResult tResult = mDrop.GetRandomReel(aIndex);
		
		tReel.TypeValue = tResult.mResultType;
		tReel.Value = tResult.mResultValue;
		
		// Values 0, 1 and 2 are counted in the spawn statistics whatever the result type is.
		if(tReel.Value == 0)
		{
			MatchLauncher.StatsTracker.SpawnedJokers++;
		}
		else if(tReel.Value == 1)
			{
				MatchLauncher.StatsTracker.SpawnedSuperJokers++;
			}
			else if(tReel.Value == 2)
				{
					MatchLauncher.StatsTracker.SpawnedBombs++;
				}
		
		if(OnReelSpin != null)
		{
			OnReelSpin(aIndex);
		}
	}
	
	/// <summary>
	/// Returns the original result unless a cheat entry is active. Each active entry replaces it
	/// with a "Special" result whose value is parsed from the entry title as an EReelSpecialTile
	/// name, so the last active entry wins.
	/// </summary>
	private GameData.ReelResult ForceSpinResult(List<CheatSubMenu> menu, GameData.ReelResult original)
	{
		GameData.ReelResult result = original;

        foreach (CheatSubMenu cheat in menu)
        {
            if (cheat.IsActive)
            {
                result = new GameData.ReelResult("Special", (int)Enum.Parse(typeof(EReelSpecialTile), cheat.Title));
            }
        }

        return result;
	}
	
	/// <summary>
	/// After SPIN_DELAY, reels 0 to 4 lose their spinning flag one at a time, including locked
	/// reels that kept their result. While paused, the loop waits in 0.1 s steps with the spin loop
	/// sound paused, then continues at the same reel.
	/// </summary>
	private IEnumerator DispatchUpdate()
	{
		AudioManager.Instance.PlaySound(ESoundId.SpinLoop);
		yield return new WaitForSeconds(SPIN_DELAY);
		
		for(int i = 0; i < 5; i++) 
		{
            while (mIsPaused) {
                AudioManager.Instance.PauseSound(ESoundId.SpinLoop.ToString());
                yield return new WaitForSeconds(DELAY_BETWEEN_SPIN);
                AudioManager.Instance.UnPauseSound(ESoundId.SpinLoop.ToString());
            }
			mReel[i].IsSpinning = false;
			
			if(OnReelUpdate != null)
			{
				OnReelUpdate(i);
			}
			yield return new WaitForSeconds(DELAY_BETWEEN_SPIN);
		}
		
		this.RaiseModelUpdated();
	}
	
	/// <summary>
	/// Every single-reel reveal waits the same SPIN_DELAY, so the oldest handle in the list belongs
	/// to the reveal now finishing, and that is the one removed.
	/// </summary>
	private IEnumerator DispatchUpdate(int aIndex)
	{
		yield return new WaitForSeconds(SPIN_DELAY);
		mUpdateCoroutineList.RemoveAt(0);
		mReel[aIndex].IsSpinning = false;
		
		if(OnReelUpdate != null)
		{
			OnReelUpdate(aIndex);
		}
	}
	
	//
	// Bonus/Mal
	//
	
	private void ProcessBonus()
	{
		// Turns a numeric bonus modifier into a weight fraction; for example, a value of 25 adds
		// 0.25 to the chosen special tile. Nothing changes if the drop is not weighted or the
		// modifier is not numeric.
		IWeightedReelDrop weightedDrop = mDrop as IWeightedReelDrop;
		
		if(weightedDrop == null)
		{
			return;
		}
		
		NumericMatchModifier tBonusModifier = MatchLauncher.BonusModifier as NumericMatchModifier;
		
		if(tBonusModifier == null)
		{
			return;
		}
		
		float tWeight = ((float)tBonusModifier.Value) / 100f;
		
		switch(tBonusModifier.MatchModifierType)
		{
		case EMatchModifierType.BonusJoker: 		weightedDrop.AddSpecialWeight(tWeight, EReelSpecialTile.Joker);			break;
		case EMatchModifierType.BonusSuperJoker:	weightedDrop.AddSpecialWeight(tWeight, EReelSpecialTile.SuperJoker);	break;
		case EMatchModifierType.BonusBomb:			weightedDrop.AddSpecialWeight(tWeight, EReelSpecialTile.Bomb);			break;
		case EMatchModifierType.BonusTimeAdd:		weightedDrop.AddSpecialWeight(tWeight, EReelSpecialTile.TimeAdd);		break;
		case EMatchModifierType.BonusTimePause:		weightedDrop.AddSpecialWeight(tWeight, EReelSpecialTile.TimePause);		break;
		}
	}
	
	private void ProcessMalus()
	{
		// Malus works the same way. The joker, super joker and bomb penalties remove weight from
		// those tiles, while the time-subtract and reel-blocker penalties add weight to their
		// tiles.
		IWeightedReelDrop weightedDrop = mDrop as IWeightedReelDrop;
		
		if(weightedDrop == null)
		{
			return;
		}
		
		NumericMatchModifier tMalusModifier = MatchLauncher.MalusModifier as NumericMatchModifier;
		
		if(tMalusModifier == null)
		{
			return;
		}
		
		float tWeight = ((float)tMalusModifier.Value) / 100f;
		
		switch(tMalusModifier.MatchModifierType)
		{
		case EMatchModifierType.PenaltyJoker: 			weightedDrop.RemoveSpecialWeight(tWeight, EReelSpecialTile.Joker);			break;
		case EMatchModifierType.PenaltySuperJoker:		weightedDrop.RemoveSpecialWeight(tWeight, EReelSpecialTile.SuperJoker);		break;
		case EMatchModifierType.PenaltyBomb:			weightedDrop.RemoveSpecialWeight(tWeight, EReelSpecialTile.Bomb);			break;
		case EMatchModifierType.PenaltyTimeSubtract:	weightedDrop.AddSpecialWeight(tWeight, EReelSpecialTile.TimeSubstract);		break;
		case EMatchModifierType.PenaltyReelBlocker:		weightedDrop.AddSpecialWeight(tWeight, EReelSpecialTile.ReelLock);			break;
		}
	}
}

/// <summary>
/// Mutable state of one reel slot, shared by reference through ReelModel's array.
/// </summary>
public class ReelTile
{
	private int mValue;
	private string mTypeValue;
	private bool mReserved;
	private bool mIsLocked;
	private bool mIsSpinning;
	
	public ReelTile()
	{
	}
	
	public int Value
	{
		get { return mValue; }
		set { mValue = value; }
	}
	
	public string TypeValue
	{
		get { return mTypeValue; }
		set { mTypeValue = value; }
	}
	
	public bool Reserved
	{
		get { return mReserved; }
		set { mReserved = value; }
	}
	
	public bool IsLocked
	{
		get { return mIsLocked; }
		set { mIsLocked = value; }
	}
	
	public bool IsSpinning
	{
		get { return mIsSpinning; }
		set { mIsSpinning = value; }
	}
}
