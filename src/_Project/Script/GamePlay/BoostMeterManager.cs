/*
 * Runs a five-cell tick meter with a reward label. SetTick animates cells between the empty and
 * filled sprites through coroutines held in a shared list. When the last of those coroutines ends
 * with every cell filled, the meter tells BoostMeterController so it can reset progress. Dropping
 * from full instead empties the cells at once and plays a full-meter animation picked from the
 * previous reward. That animation's last frame adds the reward to the game timer and the stats.
 */
using BelmeZa;
using ObreVik;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoostMeter : UnityBehaviour 
{
	// ── Included instance variables ───────────────────────────────────

	public string m_EmptyTicker;
	
	public string m_FilledTicker;

	public UILabel m_Reward;

    public UISprite m_Background;
	
    public MultiSpriteBehavior m_TickFullAnimation;

    public static string METER_ATTACH_POINT = "attach_digit_01";
	
	
	// ── Native instance variables ─────────────────────────────────────
	const int TICK_NUMBER = 5;
	
	int mCurrentTick;

    List<UISprite> mTickCell;
	
	/// <summary>
	/// Running AnimateTick coroutines; each removes one entry when it ends, so an empty list means
	/// none are pending.
	/// </summary>
	List<Coroutine> mCoroutineList;

    int mCurrentReward;

    int mPreviousReward;

    int mFullTimerAward;

	#region unity method

    public BoostMeter()
    {
    }
	
	void Awake ()
	{
		mTickCell = new List<UISprite>();
		mCoroutineList = new List<Coroutine>();
		
		for (int i = 0; i < TICK_NUMBER; i++)
		{
			UISprite tmpTick = gameObject.GetChild("cell_0" + i).GetComponent<UISprite>();
			
			if (null != tmpTick)
			{
				mTickCell.Add(tmpTick);
				mTickCell[i].spriteName = m_EmptyTicker;
			}
		}
	}
	
	protected override void OnDestroy ()
	{
		mTickCell.Clear();
		mTickCell = null;
		base.OnDestroy ();
	}
	
	#endregion
	
	#region instance method

	public void SetTick (int aTickCount)
	{
		bool showFullTickAnimation = false;

		if (mCurrentTick != aTickCount)
		{
			// Any change first stops every running tick animation, so no cell gets two overlapping
			// scale animations.
			for (int i = 0; i < mCoroutineList.Count; i++)
			{
				StopCoroutine (mCoroutineList [i]);
			}

			mCoroutineList.Clear ();

			if (mCurrentTick < aTickCount)
			{
				for (int i = mCurrentTick; i < aTickCount; i++)
				{
					// Scale is reset because a stopped coroutine may have left the cell shrunk.
					mTickCell [i].transform.localScale = Vector3.one;
					mCoroutineList.Add (StartCoroutine (AnimateTick (i, m_FilledTicker)));
				}

			}
			else if (mCurrentTick > aTickCount)
			{
				for (int i = mCurrentTick - 1; i >= aTickCount; i--)
				{
					mTickCell [i].transform.localScale = Vector3.one;

					// Leaving a full meter empties the cells instantly and flags the full
					// animation. Any other drop animates each cell back to empty from the top
					// down; for example, 3 to 1 animates cell 2, then cell 1.
					if (mCurrentTick == TICK_NUMBER)
					{
						if (null != mTickCell [i])
						{
						    mTickCell [i].spriteName = m_EmptyTicker;
							showFullTickAnimation = true;	
						}
					}
					else
					{					   
						mCoroutineList.Add (StartCoroutine (AnimateTick (i, m_EmptyTicker)));
					}
				}
			}

			mCurrentTick = aTickCount;
		}

        if (showFullTickAnimation)
        {
            mFullTimerAward = mPreviousReward;
            PlayTickFullAnimation();
            // UpdateTime unsubscribes itself, so the bonus is granted once per play.
            m_TickFullAnimation.AddLastFrameTriggeredEvent(UpdateTime);
        }
	}

    public void SetReward(int aReward)
    {
        // Example: the first SetReward(5) finds previous at 0 and stores 5 in both; a later
        // SetReward(8) leaves previous at 5 and current at 8.
        mPreviousReward = mCurrentReward;

        if (mPreviousReward == 0)
        {
            mPreviousReward = aReward;
        }

        if (aReward != mCurrentReward)
        {
            mCurrentReward = aReward;
            m_Reward.text = "+" + mCurrentReward;
        }
    }
	
	IEnumerator AnimateTick (int aTickIndex, string aNewState)
	{
		// ── Old tick gets smaller ─── 
		Vector3 scaleModifier = new Vector3 (0, 0.06666667f, 0);
		// Each frame moves y by 0.06666667: seven shrink frames take it from 1 to about 0.53, ten
		// growth frames take it to about 1.2, and three shrink frames bring it to about 1.0 before
		// it is set exactly to one.
		for (int i = 0; i < 7; i++)
		{
			mTickCell [aTickIndex].transform.localScale -= scaleModifier;
			yield return null;
		}
		
		// ── Change state ───
		mTickCell[aTickIndex].spriteName = aNewState;
		
		// ── Add Tick ───
		for (int i = 0; i < 10; i++)
		{
			mTickCell [aTickIndex].transform.localScale += scaleModifier;
			yield return null;
		}
		
		// ── Small Erase Tick ───
		for (int i = 0; i < 3; i++)
		{
			mTickCell [aTickIndex].transform.localScale -= scaleModifier;
			yield return null;
		}
		
		// ── Restore normal size ───
		mTickCell [aTickIndex].transform.localScale = Vector3.one;
		mCoroutineList.RemoveAt(0);

        ValidateIsComplete();
	}
	
	void ValidateIsComplete ()
	{
		// Fires only when the meter is full and the last tick animation has finished, letting the
		// controller reset progress and roll a new reward.
		if (mCurrentTick == TICK_NUMBER && mCoroutineList.Count == 0)
		{
            BoostMeterController.Instance.OnCompleteAnimationDone();        
		}
	}

    public void PlayTickFullAnimation ()
    {
        m_TickFullAnimation.DetachMultiSprite(METER_ATTACH_POINT);
        m_TickFullAnimation.AttachMultiSprite(METER_ATTACH_POINT, m_TickFullAnimation.AtlasRData, m_TickFullAnimation.AtlasTextureRData, GetAnimRData((EMeterNumber)mFullTimerAward));
        m_TickFullAnimation.Play(AnimationController.PlayMode.PLAYMODE_ONCE);
    }

    void UpdateTime ()
    {
        m_TickFullAnimation.RemoveLastFrameTriggeredEvent(UpdateTime);
		MatchLauncher.StatsTracker.BoostMeterAddition += mFullTimerAward;
        GameTimerController.Instance.GameTimer.AddTime(mFullTimerAward * 1000);
    }


    RData GetAnimRData (Enum aMyEnum)
    {
        // Returns null if the enum value has no AnimRDataAttribute; otherwise it loads the
        // TextAsset resource that the attribute names.
        AnimRDataAttribute animRDAttribute = aMyEnum.GetAttribute<AnimRDataAttribute>();
        if(animRDAttribute != null)
        {

            RData multiSpriteRessource = SlingoPoolManager.Instance.GetRData(animRDAttribute.AnimationPath, animRDAttribute.AnimationName, typeof(TextAsset));
            return multiSpriteRessource;
        }

        return null;
    }

	#endregion
}
