/*
 * Plays a bomb sprite on a grid cell, daubs the cells around it once the sprite reaches its
 * explosion frame, and completes shortly after the sprite ends. The sprite playback, the daubing
 * and a short closing wait each run as their own coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;

public class BombAnimation : AbstractAnimation
{
    public static int BOMB_EXPLOSION_FRAME = 3;

    /// <summary>
    /// Shared prefab data, loaded by the first bomb of any instance.
    /// </summary>
    private static RData mCachedRData;

    private PoolGroup mGameGridPool;
    private GridController mGridController;

    private GameObject mBomb;
    private MultiSpriteBehavior mMultiSprite;

    private int mColumn;
    private int mLine;

    public BombAnimation(int aColumn, int aLine)
    {
        mColumn = aColumn;
        mLine = aLine;
        mGameGridPool = SlingoPoolManager.Instance.GetPoolGroup("GameGrid");
    }

    public GridController GridController { set { mGridController = value; } }

    public override void Destroy()
    {
        mBomb = null;
        mMultiSprite = null;
        mGridController = null;
        mGameGridPool = null;
        base.Destroy();
    }

    public override void Execute()
    {
        MonoSingleton<AppManager>.Instance.StartCoroutine(PlayBombAnimation());
    }

    private IEnumerator PlayBombAnimation()
    {
        if(mCachedRData == null)
        {
            mCachedRData = SlingoPoolManager.Instance.GetRData("Prefabs/Game/Animation", "BombAnimation", typeof(GameObject));
        }
        RData bombAnimRData = mCachedRData;
        mBomb = mGameGridPool.GetInstance(bombAnimRData, mAnimationContainer);
        // Positioned through the FX camera of the grid view.
        mBomb.transform.position = mGridController.GetCasePosition(mColumn, mLine, mGridController.TypedView.m_FXCamera);
        mMultiSprite = mBomb.GetComponentInChildren<MultiSpriteBehavior>();
        mMultiSprite.Play(AnimationController.PlayMode.PLAYMODE_ONCE);

        // Polled at each end of frame until the sprite passes frame 3, i.e. from frame 4 on.
        while(mMultiSprite.GetCurrentFrame() <= BOMB_EXPLOSION_FRAME)
        {
            yield return new WaitForEndOfFrame();
        }

        MonoSingleton<AppManager>.Instance.StartCoroutine(DaubAffectedTiles());
        // The done callback releases the bomb and finishes the animation.
        mMultiSprite.AddLastFrameTriggeredEvent(OnBombAnimationDone);
        yield return null;
    }

    private IEnumerator DaubAffectedTiles()
    {
        MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.BombExplosion);
        var glowPosition = new List<GameData.Pos>();

        // All five lines of the bomb's column get the bomb glow.
        for(int lineIndex = 0; lineIndex < 5; ++lineIndex)
        {
            glowPosition.Add(new GameData.Pos(mColumn, lineIndex));
        }

        mGridController.SetCaseGlow(EGlowType.Bomb, glowPosition, false);
        // Daubs the four orthogonal neighbours: the line above, the column right, the line below
        // and the column left. The bomb's own cell is not daubed here.
        mGridController.DaubCaseAt(mColumn, mLine - 1, false);
        mGridController.DaubCaseAt(mColumn + 1, mLine, false);
        mGridController.DaubCaseAt(mColumn, mLine + 1, false);
        mGridController.DaubCaseAt(mColumn - 1, mLine, false);
        yield return null;
    }

    private void OnBombAnimationDone()
    {
        // Unhooked before the release, so the pooled sprite no longer calls this animation.
        mMultiSprite.RemoveLastFrameTriggeredEvent(OnBombAnimationDone);
        mGameGridPool.ReleaseInstance(mBomb);
        MonoSingleton<AppManager>.Instance.StartCoroutine(ValidateAnimationComplete());
    }

    private IEnumerator ValidateAnimationComplete()
    {
        // A 0.15 s pause after the sprite's last frame before the queue moves on.
        yield return new WaitForSeconds(0.15F);
        ProcessNextStep(true);
    }
}
