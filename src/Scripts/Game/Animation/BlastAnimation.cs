/*
 * Plays a chain of blast-slingo effects on the grid and applies their daubs and scores. Execute
 * launches every blast whose StepIndex is 0. Each launched blast plays a sound, an explosion and
 * two arrows, and starts one delayed coroutine per daub step. When a daub step finishes, it
 * launches any remaining blast whose StepIndex matches that step's global number. Completion waits
 * for two arrows per entry in mBlast and for every daub step counted so far, then scores the whole
 * blast.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using Holoville.HOTween;

public class BlastAnimation : AbstractAnimation
{
    private const float BLAST_ANIMATION_TIME = 0.35f;
    private const float BLAST_OFFSET = 50f;

    /// <summary>
    /// Shared by all instances and loaded on the first explosion.
    /// </summary>
    private static RData mCachedRData;

    private int mBlastCount;
    private List<GameData.BlastSlingo> mBlast;
    private Camera mViewCamera;
    private GridOverlay[,] mOverlayGrid;
    private Action<int, int, GridCaseProperty> mUpdateOverlay;
    private PoolGroup mGameGridPool;
    private GridController mGridController;

    private int mBlastCounter;
    private List<GameObject> mExplosions;

    // Daub progression
    private int mBlastDaubStepDone;
    private int mBlastDaubStepTotal;
    private int mBlastAnimationDone;
    private GridCell[,] mVisualGrid;

    public BlastAnimation(int aBlastCount, List<GameData.BlastSlingo> aBlast)
    {
        mBlastCount = aBlastCount;
        mBlast = aBlast;
        // Starts at 1 so the first blast sound is Blast1; see PlayBlastSound.
        mBlastCounter = 1;
        mBlastDaubStepDone = 0;
        mBlastDaubStepTotal = 0;
        mBlastAnimationDone = 0;
        mExplosions = new List<GameObject>();
        mGameGridPool = SlingoPoolManager.Instance.GetPoolGroup("GameGrid");
    }

    /// <summary>
    /// These setters must be assigned before Execute, because the blast steps read them directly.
    /// </summary>
    public GridOverlay[,] OverlayGrid { set { mOverlayGrid = value; } }
    public GridCell[,] VisualGrid { set { mVisualGrid = value; } }
    public Action<int, int, GridCaseProperty> UpdateOverlay { set { mUpdateOverlay = value; } }
    public Camera ViewCamera { set { mViewCamera = value; } }
    public GridController GridController { set { mGridController = value; } }

    public override void Destroy()
    {
        mBlast = null;
        mViewCamera = null;
        mOverlayGrid = null;
        // Each explosion is reset to frame 0 before going back to the pool.
        foreach(var explosion in mExplosions)
        {
            var multiSprite = explosion.GetComponentInChildren<MultiSpriteBehavior>();
            multiSprite.SetFrame(0);
            mGameGridPool.ReleaseInstance(explosion);
        }
        mExplosions.Clear();
        mExplosions = null;
        mUpdateOverlay = null;
        mGameGridPool = null;
        mGridController = null;
        mVisualGrid = null;
        base.Destroy();
    }

    public override void Execute()
    {
        for(int blastIndex = 0; blastIndex < mBlast.Count; blastIndex++)
        {
            GameData.BlastSlingo blastInfo = mBlast[blastIndex];
            if(blastInfo.StepIndex == 0)
            {
                PlayBlastStep(blastInfo);
                // Set to null so the chaining loop in the daub coroutine never launches it again;
                // the list keeps its length, which the arrow count relies on.
                mBlast[blastIndex] = null;
            }
        }
    }

    private void PlayBlastExplosion(GameData.BlastTile aParentTile)
    {
        if(mCachedRData == null)
        {
            mCachedRData = SlingoPoolManager.Instance.GetRData("Prefabs/Game/Animation", "BlastExplosion", typeof(GameObject));
        }
        RData explosionData = mCachedRData;
        GameObject explosion = mGameGridPool.GetInstance(explosionData, mAnimationContainer);
        explosion.transform.position = mGridController.GetCasePosition(aParentTile.Position.column, aParentTile.Position.line);
        MultiSpriteBehavior multiSprite = explosion.GetComponentInChildren<MultiSpriteBehavior>();
        multiSprite.Play(AnimationController.PlayMode.PLAYMODE_ONCE);
        mExplosions.Add(explosion);
    }

    private void PlayBlastStep(GameData.BlastSlingo aSlingoBlast)
    {
        PlayBlastSound(1);

        // Play explosion animation
        GameData.BlastTile blastTile = aSlingoBlast.ParentTile;
        int lastTileIndex = aSlingoBlast.Value.Count - 1;
        // Time per tile along the line. E.g. a line of 5 tiles gives lastTileIndex 4 and 0.35 / 4
        // = 0.0875 s per tile.
        float blastLineAnimationTime = BLAST_ANIMATION_TIME / lastTileIndex;

        // The total grows as chained blasts launch. A chained blast launches inside a daub
        // coroutine before that coroutine counts itself done, so the total is raised before the
        // done count can reach it.
        mBlastDaubStepTotal += aSlingoBlast.BlastStep.Count;

        PlayBlastExplosion(blastTile);

        // Play arrows on both sides
        Vector3 parentScreenPos = mViewCamera.WorldToScreenPoint(mOverlayGrid[blastTile.Position.column, blastTile.Position.line].Blast.transform.position);

        GameData.Pos firstLineTile = aSlingoBlast.Value[0];
        Vector3 firstLineScreenPos = mViewCamera.WorldToScreenPoint(mOverlayGrid[firstLineTile.column, firstLineTile.line].Blast.transform.position);
        // Each arrow's duration is proportional to its distance in tiles from the parent. E.g.
        // with the parent at index 1 of 5 tiles, the first arrow takes 0.0875 s and the last 3 ×
        // 0.0875 = 0.2625 s.
        float firstArrowTime = blastLineAnimationTime * aSlingoBlast.Value.IndexOf(blastTile.Position);
        GameData.Pos lastLineTile = aSlingoBlast.Value[lastTileIndex];
        Vector3 lastLineScreenPos = mViewCamera.WorldToScreenPoint(mOverlayGrid[lastLineTile.column, lastLineTile.line].Blast.transform.position);
        float lastArrowTime = blastLineAnimationTime * (lastTileIndex - aSlingoBlast.Value.IndexOf(blastTile.Position));

        PlayBlastArrow(parentScreenPos, firstLineScreenPos, firstArrowTime);
        PlayBlastArrow(parentScreenPos, lastLineScreenPos, lastArrowTime);

        // Play daub steps
        for(int stepIndex = 0; stepIndex < aSlingoBlast.BlastStep.Count; stepIndex++)
        {
            // Global step number: a blast whose StepIndex equals it is launched when this step's
            // daubs finish.
            int currentStep = aSlingoBlast.StepIndex + stepIndex;
            // Steps 0 and 1 both start at once, then each later step waits one more tile time.
            // With 0.0875 s per tile the delays are 0, 0, 0.0875 and 0.175 s.
            float waitForStepEnd = blastLineAnimationTime * (stepIndex - (stepIndex == 0 ? 0 : 1));
            MonoSingleton<AppManager>.Instance.StartCoroutine(PlayBlastStep(aSlingoBlast.BlastStep[stepIndex], currentStep, waitForStepEnd));
        }
    }

    private void PlayBlastArrow(Vector3 aStartPos, Vector3 aEndPos, float aAnimationTime)
    {
        // A parent at the end of its line has no arrow on that side, but still counts as one
        // finished arrow so the total of two per blast holds.
        if(aStartPos == aEndPos)
        {
            OnBlastTransitionComplete();
            return;
        }

        // Calculate rotation and offset
        double rotationAngle = Math.Atan((aEndPos.y - aStartPos.y) / (aEndPos.x - aStartPos.x)) + (aEndPos.x >= aStartPos.x ? 0 : Math.PI);
        // Converted to degrees, minus a quarter turn for the fx rotation; a line going right gives
        // -90.
        float angle = (float)(rotationAngle * 180 / Math.PI) - 90;
        // Both ends are pushed 50 units further along the direction, in screen coordinates.
        var startPos = new Vector3((aStartPos.x + (float)Math.Cos(rotationAngle) * BLAST_OFFSET), (aStartPos.y + (float)Math.Sin(rotationAngle) * BLAST_OFFSET), 0);
        var endPos = new Vector3((aEndPos.x + (float)Math.Cos(rotationAngle) * BLAST_OFFSET), (aEndPos.y + (float)Math.Sin(rotationAngle) * BLAST_OFFSET), 0);

        // Instantiate fx and tween
        GameObject fx = GameFXManager.Instance.PlayGameFX(EUIFX.BlastArrow, startPos, aAnimationTime);
        fx.transform.localScale = Vector3.one;
        fx.transform.Rotate(Vector3.forward, angle);
        var tweenParms = new TweenParms();
        tweenParms.AutoKill(true);
        // The end point is converted to world space through the FX camera, at depth 0.
        tweenParms.Prop("position", GameFXManager.Instance.m_FXCamera.ScreenToWorldPoint(endPos));
        tweenParms.Ease(EaseType.Linear);
        tweenParms.OnComplete(OnBlastTransitionComplete);
        HOTween.To(fx.transform, aAnimationTime, tweenParms);
    }

    private IEnumerator PlayBlastStep(List<GameData.BlastDaub> aAnimCasePos, int aStep, float aSteptime)
    {
        // Applies one step's daubs after its delay. A daubed case scores its action plus a tier
        // bonus and turns unblocked or slingo. A case with a property scores a blocker break and
        // has its overlay updated. Each case's blast tile display is hidden.
        yield return new WaitForSeconds(aSteptime);
        for(int animCasePosIndex = 0; animCasePosIndex < aAnimCasePos.Count; ++animCasePosIndex)
        {
            var daubCase = aAnimCasePos[animCasePosIndex];
            int column = daubCase.Position.column;
            int line = daubCase.Position.line;

            // Daub case
            if(daubCase.DoDaub)
            {
                AbstractSingleton<GameScoreController>.Instance.ProcessScoreAction(daubCase.DaubScoreAction, 0);
                AbstractSingleton<GameScoreController>.Instance.ProcessScoreAction(EScoreAction.TierBonus, daubCase.DaubTier);
                if(daubCase.DaubScoreAction == EScoreAction.BlockerBreak)
                {
                    mVisualGrid[column, line].GotoUnblock();
                }
                else
                {
                    mVisualGrid[column, line].GotoSlingo();
                    mVisualGrid[column, line].Button.isEnabled = false;
                    mVisualGrid[column, line].Glow.SetActive(false);
                }
            }
                // Unblock case
            if(daubCase.Property != null)
            {
                AbstractSingleton<GameScoreController>.Instance.ProcessScoreAction(EScoreAction.BlockerBreak, 0);
                mUpdateOverlay(column, line, daubCase.Property);
            }

            // Stop blast animation
            mOverlayGrid[column, line].Blast.ShowBlastTile(EBlastTile.None);
        }

        // Launch next step animation for any triggered blast
        for(int blastIndex = 0; blastIndex < mBlast.Count; blastIndex++)
        {
            GameData.BlastSlingo triggeredSlingo = mBlast[blastIndex];
            if(triggeredSlingo != null && triggeredSlingo.StepIndex == aStep)
            {
                PlayBlastStep(triggeredSlingo);
                mBlast[blastIndex] = null;
            }
        }

        OnDaubProcessComplete();
    }

    private void PlayBlastSound(int aBlastCount)
    {
        // Every call here passes 1, so the counter is unchanged before the switch. Successive
        // blasts therefore play Blast1, Blast2, Blast3, then Blast4 for all further ones.
        mBlastCounter += aBlastCount - 1;
        switch(mBlastCounter)
        {
            case 1:
                MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.Blast1);
                break;
            case 2:
                MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.Blast2);
                break;
            case 3:
                MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.Blast3);
                break;
            default:
                MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.Blast4);
                break;
        }

        mBlastCounter++;
    }

    private void OnBlastTransitionComplete()
    {
        mBlastAnimationDone++;
        if(mBlast != null && mBlastAnimationDone >= mBlast.Count * 2)
        {
            OnGridAnimationComplete(true);
        }
    }

    private void OnDaubProcessComplete()
    {
        mBlastDaubStepDone++;
        if(mBlastDaubStepDone >= mBlastDaubStepTotal)
        {
            OnGridAnimationComplete(true);
        }
    }

    private void OnGridAnimationComplete(bool aSuccess)
    {
        // Called from both the arrow path and the daub path; only a call that finds both counts
        // complete passes through.
        if(mBlastAnimationDone < mBlast.Count * 2) { return; } // Wait for all blast animations to end
        if(mBlastDaubStepDone < mBlastDaubStepTotal) { return; } // Wait for all daub animations to end

        // Scored once for the whole chain, with the count given at construction.
        AbstractSingleton<GameScoreController>.Instance.ProcessScoreAction(EScoreAction.BlastSlingo, mBlastCount);

        ProcessNextStep(aSuccess);
    }
}
