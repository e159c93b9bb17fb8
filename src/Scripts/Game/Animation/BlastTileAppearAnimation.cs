/*
 * Adds new blast tiles to the grid overlay, optionally after flying a trail effect from a start
 * position to each tile. With mPlayFromAnimation false, the arrows appear and the animation
 * completes within Execute itself. Otherwise ShowArrows waits for the last trail to land.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BelmeZa;

public class BlastTileAppearAnimation : AbstractAnimation
{
    private const float TRAIL_ANIMATION_TIME = 0.5f;

    private List<GameData.BlastTile> mNewBlastTile;
    private GridOverlay[,] mOverlayGrid;
    private Vector3 mStartPosition;
    private GridController mGridController;
    private int mAnimationDone;
    private bool mPlayFromAnimation;

    public BlastTileAppearAnimation(List<GameData.BlastTile> aNewBlastTile, Vector3 aStartPosition, bool aPlayFromAnimation)
    {
        mNewBlastTile = aNewBlastTile;
        mStartPosition = aStartPosition;
        mPlayFromAnimation = aPlayFromAnimation;
    }

    public GridOverlay[,] OverlayGrid { set { mOverlayGrid = value; } }
    public GridController GridController { set { mGridController = value; } }

    public override void Destroy()
    {
        mOverlayGrid = null;
        mNewBlastTile = null;
        mGridController = null;
        base.Destroy();
    }

    public override void Execute()
    {
        if(mPlayFromAnimation)
        {
            for(int blastIndex = 0; blastIndex < mNewBlastTile.Count; blastIndex++)
            {
                // Each animated tile is counted in the match stats; the immediate path counts
                // nothing.
                MatchLauncher.StatsTracker.UsedBlastTiles += 1;
                GameObject fx = GameFXManager.Instance.PlayGameFX(EUIFX.BlastTileTrail, mStartPosition, 1.5f);
                fx.transform.localScale = Vector3.one;
                var tweenParms = new Holoville.HOTween.TweenParms();
                tweenParms.AutoKill(true);
                // Each trail moves linearly to its tile's cell position over TRAIL_ANIMATION_TIME
                // (0.5 s).
                tweenParms.Prop("position", mGridController.GetCasePosition(mNewBlastTile[blastIndex].Position.column, mNewBlastTile[blastIndex].Position.line));
                tweenParms.Ease(Holoville.HOTween.EaseType.Linear);
                tweenParms.OnComplete(OnTrailComplete);
                Holoville.HOTween.HOTween.To(fx.transform, TRAIL_ANIMATION_TIME, tweenParms);
            }
        }
        else
        {
            ShowArrows();
        }
    }

    private void OnTrailComplete()
    {
        mAnimationDone += 1;
        // ShowArrows runs once, when the trail count reaches the number of tiles. E.g. with 3
        // tiles, only the third completion triggers it.
        if(mAnimationDone == mNewBlastTile.Count)
        {
            ShowArrows();
        }
    }

    private void ShowArrows()
    {
        for(int blastTileIndex = 0; blastTileIndex < mNewBlastTile.Count; blastTileIndex++)
        {
            var position = mNewBlastTile[blastTileIndex].Position;
            GridOverlay overlay = mOverlayGrid[position.column, position.line];
            overlay.Blast.AddBlastTile(mNewBlastTile[blastTileIndex].Value);
        }

        // Completes right after the overlay update; nothing else is awaited.
        OnGridAnimationComplete(true);
    }

    private void OnGridAnimationComplete(bool aSuccess)
    {
        ProcessNextStep(aSuccess);
    }
}
