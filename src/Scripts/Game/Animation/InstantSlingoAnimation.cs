/*
 * Daubs cells outward along the starting line, one per side every 0.15 s, then reports the instant
 * slingo to the grid and completes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using Holoville.HOTween;

public class InstantSlingoAnimation : AbstractAnimation
{
    private GridController mGridController;
    private int mStartingColumn;
    private int mStartingLine;

    public InstantSlingoAnimation(int aColumn, int aLine)
    {
        mStartingColumn = aColumn;
        mStartingLine = aLine;
    }

    public GridController GridController { set { mGridController = value; } }

    public override void Destroy()
    {
        mGridController = null;
        base.Destroy();
    }

    public override void Execute()
    {
        // The start cell is daubed at once with the flag true; all others use false.
        mGridController.DaubCaseAt(mStartingColumn, mStartingLine, true);

        MonoSingleton<AppManager>.Instance.StartCoroutine(PlayAnimation());
    }

    private IEnumerator PlayAnimation()
    {
        bool topDaub = true;
        bool bottomDaub = true;

        // Both sides step along columns of the same line. A side stops after daubing a blocked or
        // pattern cell, or on leaving columns 0 to 4. E.g. from column 1, the left side daubs
        // column 0 then stops at -1, while the right side goes on to column 4.
        for(int index = 1; index < 5; ++index)
        {
            yield return new WaitForSeconds(0.15f);
            if(topDaub == true)
            {
                topDaub = DaubCaseAt(mStartingColumn + index, mStartingLine);
            }

            if(bottomDaub == true)
            {
                bottomDaub = DaubCaseAt(mStartingColumn - index, mStartingLine);
            }

            if(topDaub == false && bottomDaub == false) { break; }
        }

        yield return new WaitForSeconds(0.15f);
        mGridController.OnInstantSlingo(new GameData.Pos(mStartingColumn, mStartingLine));
        ProcessNextStep(true);
    }

    private bool DaubCaseAt(int aColumn, int aLine)
    {
        if(aColumn < 0) { return false; }
        if(aColumn >= 5) { return false; }

        GridCase gridCase = mGridController.GetCase(aColumn, aLine);
        GridCaseProperty caseProperty = mGridController.GetCaseProperty(aColumn, aLine);

        bool shouldContinue = true;
        // The stopping cell itself is still daubed.
        if(gridCase.Status == EGridCaseStatus.Blocked || caseProperty.IsPattern) { shouldContinue = false; }
        mGridController.DaubCaseAt(aColumn, aLine, false);

        return shouldContinue;
    }
}
