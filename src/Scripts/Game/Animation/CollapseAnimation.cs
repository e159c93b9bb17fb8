/*
 * Removes collapsing cells from the 5×5 grid, slides the remaining cells of each column down into
 * the freed slots and drops new cells in from above. The work runs as chained coroutines: first
 * each collapsing cell is shrunk and released, then every column is compacted and refilled. Each
 * finished fall tween reports back to OnFallCompleted. Void positions are never moved into or
 * refilled. ReleaseCase removes a cell, and GetNewCase must leave a fresh cell in VisualGrid at
 * the given slot.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class CollapseAnimation : AbstractAnimation
{
    private const int ZOOM_IN_FRAME_COUNT = 5;
    private const int ZOOM_OUT_FRAME_COUNT = 10;
    private const float DROP_ANIMATION_WAITING_TIME = 0.2f;
    private const float DROP_ANIMATION_TIME = 0.15f;
    private const float SPAWN_IDLE_TIME = 0.1f;
    private const float ANIMATION_COMPLETION_WAITING_TIME = 1f;
    private const string LOCAL_POSITION_NAME = "localPosition";
    private List<GameData.Pos> mCollapsingPosition;
    private List<List<GridCase>> mNewCaseData;
    private GridCell[,] mVisualGrid;
    private bool[,] mVoidPosition;
    private Action<GameData.Pos> mReleaseCase;
    private Action<int, int> mGetNewCase;

    /// <summary>
    /// Raised with the collapsed positions one second after the first cell lands, just before the
    /// queue is told the animation ended.
    /// </summary>
    public event Action<bool, List<GameData.Pos>> OnCollapseComplete;

    public GridCell[,] VisualGrid { set { mVisualGrid = value; } }
    public Action<int, int> GetNewCase { set { mGetNewCase = value; } }
    public Action<GameData.Pos> ReleaseCase { set { mReleaseCase = value; } }
    private bool mIsWaitingForLanding;

    public CollapseAnimation(List<GameData.Pos> aCollapsingPosition, List<List<GridCase>> aNewCaseData, List<GameData.Pos> aVoidPosition)
    {
        mCollapsingPosition = aCollapsingPosition;
        mNewCaseData = aNewCaseData;

        // Fixed 5×5 mask in which the listed void positions are set to true.
        mVoidPosition = new bool[5, 5];
        for(int voidIndex = aVoidPosition.Count, i = 0; i < voidIndex; i++)
        {
            GameData.Pos position = aVoidPosition[i];
            mVoidPosition[position.column, position.line] = true;
        }
    }

    public override void Destroy()
    {
        mCollapsingPosition = null;
        mNewCaseData = null;
        mVoidPosition = null;
        mVisualGrid = null;
        mReleaseCase = null;
        mGetNewCase = null;
        base.Destroy();
    }

    public override void Execute()
    {
        MonoSingleton<AppManager>.Instance.StartCoroutine(PlayCasesDisapear());
    }

    private IEnumerator PlayCasesDisapear()
    {
        int caseIndex = 0;
        int length = mCollapsingPosition.Count;
        while(caseIndex < length)
        {
            // Get case to destroy position
            GameData.Pos casePosition = mCollapsingPosition[caseIndex];
            Transform caseTransform = mVisualGrid[casePosition.column, casePosition.line].transform;

            // Play zoom in animation 
            for(int frameIndex = 0; frameIndex < ZOOM_IN_FRAME_COUNT; ++frameIndex)
            {
                caseTransform.localScale += new Vector3(0.02f, 0.02f, 0);
            }
            yield return new WaitForFixedUpdate();

            // Play zoom out animation
            for(int frameIndex = 0; frameIndex < ZOOM_OUT_FRAME_COUNT; ++frameIndex)
            {
                caseTransform.localScale -= new Vector3(0.1f, 0.1f, 0);
            }
            yield return new WaitForFixedUpdate();

            // Release case
            mReleaseCase(casePosition);

            ++caseIndex;
        }

        MonoSingleton<AppManager>.Instance.StartCoroutine(PlayCollapse());
    }

    private IEnumerator PlayCollapse()
    {
        // Wait for filling animation to end
        yield return new WaitForSeconds(DROP_ANIMATION_WAITING_TIME);

        for(int columnIndex = 0; columnIndex < 5; ++columnIndex)
        {
            int writeIndex = 4;
            int readIndex = 4;
            while(readIndex >= 0)
            {
                if(mVisualGrid[columnIndex, readIndex] != null && mVoidPosition[columnIndex, readIndex] == false)
                {
                    // Skips void target slots, never going above the cell being read.
                    while(mVoidPosition[columnIndex, writeIndex] && writeIndex > readIndex)
                    {
                        --writeIndex;
                    }
                    if(readIndex < writeIndex)
                    {
                        GridCell gridVisual = mVisualGrid[columnIndex, readIndex];
                        gridVisual.transform.localScale = Vector3.one;
                        gridVisual.SetPosition(columnIndex, writeIndex);
                        PlayCaseFall(gridVisual, new Vector3(202 * columnIndex, -196 * writeIndex));
                        // The slot the cell leaves is not cleared; it is later overwritten either
                        // by a cell moved from higher up or by a spawned cell.
                        mVisualGrid[columnIndex, writeIndex] = gridVisual;
                    }
                    --writeIndex;
                }
                --readIndex;
            }

            MonoSingleton<AppManager>.Instance.StartCoroutine(SpawnNewCase(writeIndex, columnIndex));
        }
        yield return new WaitForSeconds(0.11f);
        MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.CascadeTileFill);
    }

    private IEnumerator SpawnNewCase(int aWriteIndex, int aColumn)
    {
        for(; aWriteIndex >= 0; aWriteIndex--)
        {
            if(mVoidPosition[aColumn, aWriteIndex] == true) { continue; }

            mGetNewCase(aColumn, aWriteIndex);
            GridCell gridVisual = mVisualGrid[aColumn, aWriteIndex];

            // New data comes from the front of that column's list, so the list needs one entry per
            // refilled slot, used from the lowest slot upward.
            List<GridCase> caseData = mNewCaseData[aColumn];
            GridCase gridData = caseData[0];
            caseData.RemoveAt(0);

            gridVisual.SetCellTier(gridData.Tier);
            gridVisual.SetNumber(gridData.Value);
            gridVisual.Glow.SetDisplay(gridData.CurrentGlowType, 0);
            int x = 202 * aColumn;
            gridVisual.transform.localPosition = new Vector3(x, 246f);
            PlayCaseFall(gridVisual, new Vector3(x, -196 * aWriteIndex));

            // 0.1 s between spawns in the same column; the columns spawn in parallel.
            yield return new WaitForSeconds(SPAWN_IDLE_TIME);
        }
    }

    private void PlayCaseFall(GridCell aGridCell, Vector3 aPosition)
    {
        aGridCell.GotoFalling();

        TweenParms tweenParms = new TweenParms();
        tweenParms.AutoKill(true);
        tweenParms.Prop(LOCAL_POSITION_NAME, aPosition);
        tweenParms.Ease(EaseType.Linear);
        tweenParms.OnComplete(OnFallCompleted, aGridCell);

        HOTween.To(aGridCell.transform, DROP_ANIMATION_TIME, tweenParms);
    }

    private IEnumerator WaitForLandingDone()
    {
        yield return new WaitForSeconds(ANIMATION_COMPLETION_WAITING_TIME);
        if(OnCollapseComplete != null)
        {
            OnCollapseComplete(true, mCollapsingPosition);
        }
        ProcessNextStep(true);
    }

    private void OnFallCompleted(TweenEvent aTweenEvent)
    {
        GridCell gridCell = ((object[])aTweenEvent.parms)[0] as GridCell;
        gridCell.GotoLanding();

        // Only the first landing starts the one-second wait; later landings only switch their own
        // cell to the landing state.
        if(!mIsWaitingForLanding)
        {
            mIsWaitingForLanding = true;
            MonoSingleton<AppManager>.Instance.StartCoroutine(WaitForLandingDone());
        }
    }
}
