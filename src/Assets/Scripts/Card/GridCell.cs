/*
 * Drives the look of one grid cell through a single MultiSpriteBehavior. The base sprite plays the
 * state animation, and child sprites are attached for the tile tier and for one or two number
 * digits. Each public Goto method checks the current state, plays a one-shot transition and
 * registers a last-frame callback. That callback removes itself and settles into the looping
 * state; for example, GotoBlock plays BlockerIn once and OnBlockerIdle then loops BlockerIdle.
 * Tier and number are kept in fields and redrawn by UpdateTier and UpdateNumber. Animation
 * resources are read from enum attributes and cached per value, and Awake must run before any
 * other member.
 */
using System;
using System.Collections.Generic;
using BelmeZa;
using ObreVik;
using UnityEngine;

public class GridCell : UnityBehaviour
{
	private const string ATTACH_TILE_CONTAINER_NAME = "attach_tile";
	private const string ATTACH_CELL_CONTAINER_NAME = "attach_cell";
	private const string ATTACH_TILE_CONTAINER_PATH = ATTACH_TILE_CONTAINER_NAME + "/";
	private const string ATTACH_CELL_CONTAINER_PATH = ATTACH_CELL_CONTAINER_NAME + "/";
	private const string ATTACH_DIGIT_SINGLE_CONTAINER_NAME = "attach_digit_0";
	private const string ATTACH_DIGIT_DOUBLE_A_CONTAINER_NAME = "attach_digit_00";
	private const string ATTACH_DIGIT_DOUBLE_B_CONTAINER_NAME = "attach_digit_01";

	/// <summary>
	/// Keys are boxed values of several enum types (state, tier, number); GetAnimRData fills the
	/// cache, so each attributed value reaches the pool manager only once.
	/// </summary>
	private Dictionary<Enum, RData> mCachedRDataFromEnumMap;

	private GameData.Pos mGridPos;

	private GridCaseGlow mCaseGlow;
	private SlingoUIButton mUIButton;
	private MultiSpriteBehavior mMultiSprite;

	private EGridCaseState mCurrentState;
	private EGridCaseTier mCurrentTier;
	/// <summary>
	/// -1 means no number is set, and UpdateNumber then attaches no digit sprites.
	/// </summary>
	private int mCurrentNumber;
	/// <summary>
	/// Upper bound used by SetCellTier to clamp tiers.
	/// </summary>
	private int mMaxTier;

	private Transform mTransform;
	/// <summary>
	/// Shadows the inherited transform with the value cached in Awake; it reads null until Awake
	/// has run.
	/// </summary>
	public Transform transform { get { return mTransform; } }

	protected void Awake()
	{
		mCachedRDataFromEnumMap = new Dictionary<Enum, RData>();
		mGridPos = new GameData.Pos();

		mUIButton = GetComponent<SlingoUIButton>();

		mCaseGlow = GetComponentInChildren<GridCaseGlow>();

		mMultiSprite = GetComponentInChildren<MultiSpriteBehavior>();

		// The count of EGridCaseTier values minus one; five members would give 4.
		mMaxTier = Enum.GetValues(typeof(EGridCaseTier)).Length - 1;

		mCurrentTier = EGridCaseTier.Tier0;
		mCurrentNumber = -1;

		mUIButton.SetCustomClickSoundId(ESoundId.None);

		mTransform = base.transform;

		// mCaseGlow is dereferenced without a check, so the cell needs a GridCaseGlow child; only
		// the glow's own sprite, if present, gets the render queue adjustment.
		MultiSpriteBehavior renderAdjustmentObject = mCaseGlow.GetComponentInChildren<MultiSpriteBehavior>();

		if (renderAdjustmentObject != null)
		{
			renderAdjustmentObject.RenderQueueAdjustment = 10;
		}
	}

	protected override void OnDestroy()
	{
		// Clears the resource cache and drops component references before the base teardown.
		mCachedRDataFromEnumMap.Clear();
		mMultiSprite = null;
		mCaseGlow = null;
		mUIButton = null;

		base.OnDestroy();
	}

	public void SetPosition(int aColumn, int aLine)
	{
		mGridPos.column = aColumn;
		mGridPos.line = aLine;
	}

	public int Column { get { return mGridPos.column; } }

	public int Line { get { return mGridPos.line; } }

	public UIButton Button { get { return mUIButton; } }

	public GridCaseGlow Glow { get { return mCaseGlow; } }

	/// <summary>
	/// Puts the cell back to its starting look: enabled button, visible glow, looping Idle, a Tier0
	/// tile at the root attach point and no digits.
	/// </summary>
	public void ResetDisplay()
	{
		mUIButton.isEnabled = true;
		mCaseGlow.SetActive(true);

		// The state is assigned directly instead of through ChangeState, so Idle restarts even
		// when the cell is already Idle.
		mCurrentState = EGridCaseState.Idle;
		mMultiSprite.Play(GetAnimRData(EGridCaseState.Idle), AnimationController.PlayMode.PLAYMODE_LOOP);

		mCurrentTier = EGridCaseTier.Tier0;
		// Detaching before attaching keeps one tile sprite on the attach point.
		mMultiSprite.DetachMultiSprite(ATTACH_TILE_CONTAINER_NAME);
		mMultiSprite.AttachMultiSprite(ATTACH_TILE_CONTAINER_NAME, mMultiSprite.AtlasRData,
			mMultiSprite.AtlasTextureRData, GetAnimRData(EGridCaseTier.Tier0));

		mCurrentNumber = -1;
		// All three digit slots are cleared because the last number may have used either the
		// single or the double layout.
		mMultiSprite.DetachMultiSprite(ATTACH_DIGIT_SINGLE_CONTAINER_NAME);
		mMultiSprite.DetachMultiSprite(ATTACH_DIGIT_DOUBLE_A_CONTAINER_NAME);
		mMultiSprite.DetachMultiSprite(ATTACH_DIGIT_DOUBLE_B_CONTAINER_NAME);
	}

	public void SetCellTier(int aTier)
	{
		// Only the upper bound is clamped; with mMaxTier 4, a value of 7 shows Tier4.
		int currentTier = aTier <= mMaxTier ? aTier : mMaxTier;
		mCurrentTier = (EGridCaseTier)currentTier;
		// UpdateTier does nothing in daub or void states, but the stored tier is drawn by the next
		// GotoIdle.
		UpdateTier();
	}

	public void SetNumber(int aDisplayNumber)
	{
		mCurrentNumber = aDisplayNumber;
		UpdateNumber();
	}

	/// <summary>
	/// Loops Idle, then redraws tier and number at the root attach points.
	/// </summary>
	public void GotoIdle()
	{
		ChangeState(EGridCaseState.Idle);

		UpdateTier();
		UpdateNumber();
	}

	/// <summary>
	/// Acts only from Idle.
	/// </summary>
	public void GotoBlock(bool aDoTransitionFromIdle = true)
	{
		if (mCurrentState != EGridCaseState.Idle)
			return;

		if (aDoTransitionFromIdle)
		{
			// BlockerIn plays once, and OnBlockerIdle switches to looping BlockerIdle on its last
			// frame.
			ChangeState(EGridCaseState.BlockerIn, false);
			mMultiSprite.AddLastFrameTriggeredEvent(OnBlockerIdle);
		}
		else
		{
			ChangeState(EGridCaseState.BlockerIdle);
		}
	}

	public void GotoUnblock()
	{
		if (mCurrentState != EGridCaseState.BlockerIdle)
			return;

		// Acts only from BlockerIdle; OnIdle returns the cell to looping Idle once BlockerOut
		// ends.
		ChangeState(EGridCaseState.BlockerOut, false);
		mMultiSprite.AddLastFrameTriggeredEvent(OnIdle);
	}

	public void GotoVoid(bool aDoTransitionFromBlock = true)
	{
		// Any state other than BlockerIdle goes straight to looping Void, with no transition.
		if (mCurrentState != EGridCaseState.BlockerIdle)
		{
			ChangeState(EGridCaseState.Void);
			return;
		}

		if (mCurrentState == EGridCaseState.BlockerIdle && aDoTransitionFromBlock)
		{
			ChangeState(EGridCaseState.BlockerToVoid, false);
			mMultiSprite.AddLastFrameTriggeredEvent(OnVoid);
		}
		else
		{
			ChangeState(EGridCaseState.Void);
		}
	}

	/// <summary>
	/// Acts only from Idle. A pressed daub plays Press, then DaubAppear, then DaubIdle; an
	/// unpressed daub skips Press; no transition jumps to looping DaubIdle.
	/// </summary>
	public void GotoDaub(bool aDoTransitionFromIdle = true, bool aIsPressed = true)
	{
		if (mCurrentState != EGridCaseState.Idle)
			return;

		if (aDoTransitionFromIdle)
		{
			if (aIsPressed)
			{
				// GotoPress leaves mCurrentState at Idle, so the later change to DaubAppear passes
				// ChangeState's same-state guard.
				GotoPress();
				mMultiSprite.AddLastFrameTriggeredEvent(OnDaubAppear);
			}
			else
			{
				ChangeState(EGridCaseState.DaubAppear, false);
				mMultiSprite.AddLastFrameTriggeredEvent(OnDaubIdle);
			}
		}
		else
		{
			ChangeState(EGridCaseState.DaubIdle);
		}
	}

	/// <summary>
	/// Runs from any state: DaubSlingo plays once, then OnDaubIdle loops DaubIdle.
	/// </summary>
	public void GotoSlingo()
	{
		ChangeState(EGridCaseState.DaubSlingo, false);
		mMultiSprite.AddLastFrameTriggeredEvent(OnDaubIdle);
	}

	public void GotoDisappear(bool aDoTransitionFromDaub = true)
	{
		// Acts only from DaubIdle; no callback follows DaubDisappear, so the cell stays in that
		// state.
		if (mCurrentState != EGridCaseState.DaubIdle)
			return;

		ChangeState(EGridCaseState.DaubDisappear, false);
	}

	/// <summary>
	/// Plays Press once on the root without changing mCurrentState. The current state's animation,
	/// tier and digits are nested under the attach_cell container.
	/// </summary>
	public void GotoPress()
	{
		mMultiSprite.Play(GetAnimRData(EGridCaseState.Press), AnimationController.PlayMode.PLAYMODE_ONCE);
		mMultiSprite.AttachMultiSprite(ATTACH_CELL_CONTAINER_NAME, mMultiSprite.AtlasRData,
			mMultiSprite.AtlasTextureRData, GetAnimRData(mCurrentState));

		// With the prefix, the tile goes to "attach_cell/attach_tile".
		UpdateTier(ATTACH_CELL_CONTAINER_PATH);

		UpdateNumber(ATTACH_CELL_CONTAINER_PATH);
	}

	public void GotoFalling()
	{
		mMultiSprite.Play(GetAnimRData(EGridCaseState.BlockFalling), AnimationController.PlayMode.PLAYMODE_ONCE);
		// Unlike GotoPress, the container is detached first, so a repeated call replaces it.
		mMultiSprite.DetachMultiSprite(ATTACH_CELL_CONTAINER_NAME);
		mMultiSprite.AttachMultiSprite(ATTACH_CELL_CONTAINER_NAME, mMultiSprite.AtlasRData,
			mMultiSprite.AtlasTextureRData, GetAnimRData(mCurrentState));

		UpdateTier(ATTACH_CELL_CONTAINER_PATH);

		UpdateNumber(ATTACH_CELL_CONTAINER_PATH);
	}

	public void GotoLanding()
	{
		mMultiSprite.Play(GetAnimRData(EGridCaseState.BlockLanding), AnimationController.PlayMode.PLAYMODE_ONCE);
		// The root plays BlockLanding once while the cell container loops the current state.
		// OnLandingComplete then restores the root.
		mMultiSprite.Play(ATTACH_CELL_CONTAINER_NAME, GetAnimRData(mCurrentState), AnimationController.PlayMode.PLAYMODE_LOOP);

		UpdateTier(ATTACH_CELL_CONTAINER_PATH);

		UpdateNumber(ATTACH_CELL_CONTAINER_PATH);

		mMultiSprite.AddLastFrameTriggeredEvent(OnLandingComplete);
	}

	private void ChangeState(EGridCaseState aNewState, bool aLoopAnimation = true)
	{
		// A same-state request returns early and leaves the running animation untouched.
		if (mCurrentState == aNewState)
			return;

		mCurrentState = aNewState;

		// Non-looping play is used for transitions whose end is caught by a last-frame callback.
		if (aLoopAnimation)
		{
			mMultiSprite.Play(GetAnimRData(aNewState), AnimationController.PlayMode.PLAYMODE_LOOP);
		}
		else
		{
			mMultiSprite.Play(GetAnimRData(aNewState), AnimationController.PlayMode.PLAYMODE_ONCE);
		}
	}

	/// <summary>
	/// An empty path targets the root attach points; ATTACH_CELL_CONTAINER_PATH targets the nested
	/// container.
	/// </summary>
	private void UpdateTier(string aAttachPath = "")
	{
		// In daub and void states the existing attachments are left unchanged.
		if (mCurrentState == EGridCaseState.DaubAppear || mCurrentState == EGridCaseState.DaubDisappear ||
		    mCurrentState == EGridCaseState.DaubIdle || mCurrentState == EGridCaseState.DaubSlingo ||
		    mCurrentState == EGridCaseState.Void)
			return;

		mMultiSprite.DetachMultiSprite(aAttachPath + ATTACH_TILE_CONTAINER_NAME);
		mMultiSprite.AttachMultiSprite(aAttachPath + ATTACH_TILE_CONTAINER_NAME, mMultiSprite.AtlasRData,
			mMultiSprite.AtlasTextureRData, GetAnimRData(mCurrentTier));
	}

	private void UpdateNumber(string aAttachPath = "")
	{
		if (mCurrentState == EGridCaseState.DaubAppear || mCurrentState == EGridCaseState.DaubDisappear ||
		    mCurrentState == EGridCaseState.DaubIdle || mCurrentState == EGridCaseState.DaubSlingo ||
		    mCurrentState == EGridCaseState.Void)
			return;

		if (mCurrentNumber == -1)
			return;

		// Numbers below 10 use the single slot. Larger numbers are split; for 47, digitTen is 4
		// and digitOne is 47 - 40 = 7.
		if (mCurrentNumber < 10)
		{
			string attachPath = aAttachPath + ATTACH_DIGIT_SINGLE_CONTAINER_NAME;
			mMultiSprite.DetachMultiSprite(attachPath);
			mMultiSprite.AttachMultiSprite(attachPath, mMultiSprite.AtlasRData, mMultiSprite.AtlasTextureRData,
				GetAnimRData((EGridCaseNumber)mCurrentNumber));
		}
		else
		{
			int digitTen = mCurrentNumber / 10;
			int digitOne = mCurrentNumber - (digitTen * 10);

			string attachPath = aAttachPath + ATTACH_DIGIT_DOUBLE_A_CONTAINER_NAME;
			mMultiSprite.DetachMultiSprite(attachPath);
			mMultiSprite.AttachMultiSprite(attachPath, mMultiSprite.AtlasRData, mMultiSprite.AtlasTextureRData,
				GetAnimRData((EGridCaseNumber)digitTen));

			attachPath = aAttachPath + ATTACH_DIGIT_DOUBLE_B_CONTAINER_NAME;
			mMultiSprite.DetachMultiSprite(attachPath);
			mMultiSprite.AttachMultiSprite(attachPath, mMultiSprite.AtlasRData, mMultiSprite.AtlasTextureRData,
				GetAnimRData((EGridCaseNumber)digitOne));
		}
	}

	/// <summary>
	/// Each last-frame handler first removes itself, so it fires once per transition.
	/// </summary>
	private void OnIdle()
	{
		mMultiSprite.RemoveLastFrameTriggeredEvent(OnIdle);
		ChangeState(EGridCaseState.Idle);
	}

	private void OnBlockerIdle()
	{
		mMultiSprite.RemoveLastFrameTriggeredEvent(OnBlockerIdle);
		ChangeState(EGridCaseState.BlockerIdle);
	}

	private void OnVoid()
	{
		mMultiSprite.RemoveLastFrameTriggeredEvent(OnVoid);
		ChangeState(EGridCaseState.Void);
	}

	/// <summary>
	/// Chains Press into a one-shot DaubAppear and then registers OnDaubIdle, giving Press,
	/// DaubAppear, DaubIdle.
	/// </summary>
	private void OnDaubAppear()
	{
		mMultiSprite.RemoveLastFrameTriggeredEvent(OnDaubAppear);
		ChangeState(EGridCaseState.DaubAppear, false);
		mMultiSprite.AddLastFrameTriggeredEvent(OnDaubIdle);
	}

	private void OnDaubIdle()
	{
		mMultiSprite.RemoveLastFrameTriggeredEvent(OnDaubIdle);
		ChangeState(EGridCaseState.DaubIdle);
	}

	/// <summary>
	/// Puts the root back on the current state's looping animation and redraws tier and number at
	/// the root paths.
	/// </summary>
	private void OnLandingComplete()
	{
		mMultiSprite.RemoveLastFrameTriggeredEvent(OnLandingComplete);
		mMultiSprite.Play(GetAnimRData(mCurrentState), AnimationController.PlayMode.PLAYMODE_LOOP);

		UpdateTier(string.Empty);

		UpdateNumber(string.Empty);
	}

	/// <summary>
	/// On a cache miss, reads AnimRDataAttribute from the enum value and loads that TextAsset
	/// through SlingoPoolManager. Values without the attribute return null and are not cached, so
	/// they are checked again on every call.
	/// </summary>
	private RData GetAnimRData(Enum aMyEnum)
	{
		if (mCachedRDataFromEnumMap.ContainsKey(aMyEnum))
			return mCachedRDataFromEnumMap[aMyEnum];

		AnimRDataAttribute att = aMyEnum.GetAttribute<AnimRDataAttribute>();
		if (att != null)
		{
			RData rData = SlingoPoolManager.Instance.GetRData(att.AnimationPath, att.AnimationName,
				typeof(TextAsset));

			mCachedRDataFromEnumMap.Add(aMyEnum, rData);
			return rData;
		}

		return null;
	}
}
