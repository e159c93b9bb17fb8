/*
 * Plays the pattern-completion effect on every listed overlay cell at once, each in its own
 * coroutine on AppManager. After 1.5 s each coroutine counts itself done, and the last one scores
 * the pattern and moves on to the next animation step.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using BelmeZa;

public class PatternCompleteAnimation : AbstractAnimation
{
	private List<GameData.Pos> mPatternPosition;
	private GridOverlay[,] mOverlayGrid;
	private int mCompletedCount;

	public PatternCompleteAnimation (List<GameData.Pos> aPatternPosition)
	{
		mPatternPosition = aPatternPosition;
	}

	public GridOverlay[,] OverlayGrid{
		set{ mOverlayGrid = value; }
	}

	public override void Destroy (){
		mOverlayGrid = null; 
		base.Destroy ();
	}

	public override void Execute (){
		MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.PatternComplete);
		mCompletedCount = 0;

		for(int i =0; i < mPatternPosition.Count; i++){
			MonoSingleton<AppManager>.Instance.StartCoroutine(PlayPatternCompleted(mPatternPosition[i]));
		}
	}

	IEnumerator PlayPatternCompleted (GameData.Pos aPatternPosition){

		GridOverlay overlay = mOverlayGrid[aPatternPosition.column, aPatternPosition.line];
		
		for(int i =0; i < 6; i++){
			overlay.Pattern.PlayPatternCompletedAnimation();
		}

		yield return new WaitForSeconds(1.5f);
		mCompletedCount++;
		// Completion depends on the counter reaching the list size, so an empty list never reports
		// completion.
		if(mCompletedCount == mPatternPosition.Count){
			OnGridAnimationComplete(true);
		}
	}

	private void OnGridAnimationComplete (bool aSuccess){
		AbstractSingleton<GameScoreController>.Instance.ProcessScoreAction(EScoreAction.Pattern, 0);
		ProcessNextStep(aSuccess);
	}

}
