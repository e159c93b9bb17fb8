/*
 * Plays a stepped grid effect. It first plays a sound chosen by mElreviaCount, then runs a
 * coroutine on AppManager that calls GotoSlingo on each step's cells and pauses between steps.
 * After the last step it scores the completions and hands control to the next animation step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;

public class ElreviaAnimation : AbstractAnimation {

	private const float ELREVIA_ANIMATION_TIME = 0.4f; 

	private int mElreviaCount;
	private List<GameData.Pos> [] mElreviaAnimationStep;
	private List<Coroutine> mCaseAnimationList;
	private GridCell [,] mVisualGrid;

	public ElreviaAnimation (int aElreviaCount, List<GameData.Pos> [] aElreviaAnimationStep)
	{
		mElreviaCount = aElreviaCount;
		mElreviaAnimationStep = aElreviaAnimationStep;
	}

	public GridCell [,] VisualGrid{
		set{ mVisualGrid = value; }
	}

	public override void Execute (){
		PlayOverlayElrevia();
		MonoSingleton<AppManager>.Instance.StartCoroutine(PlayAnimationStep(mElreviaAnimationStep));
	}

	private void PlayOverlayElrevia (){
		// Counts outside 1 to 4 play no sound.
		switch(mElreviaCount){
		case 1:
			MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.SlingoSingle);
			break;
			
		case 2:
			MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.SlingoDouble);
			break;
			
		case 3:
			MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.SlingoTriple);
			break;
			
		case 4:
			MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.SlingoQuad);
			break;
		}
	}

	IEnumerator PlayAnimationStep (List<GameData.Pos> [] aAnimationStep){

		// The 0.4 s total is split across the non-empty steps; three non-empty steps give about
		// 0.133 s each.
		float stepTime = ELREVIA_ANIMATION_TIME/GetAnimationStepCount();

		for(int i =0,endI = GridSize.GRID_DIMENSION; i < endI; i++){

			List<GameData.Pos> animationStep = aAnimationStep[i];
			// The first null or empty step ends the sequence, and later steps are not played.
			if(animationStep == null || animationStep.Count == 0) break;
			
			for(int j =0, endJ = animationStep.Count; j < endJ; j++){
				mVisualGrid[animationStep[j].column, animationStep[j].line].GotoSlingo();
			}
			yield return new WaitForSeconds(stepTime);
		}

		OnGridAnimationComplete(true);
	}

	private int GetAnimationStepCount (){
		int count = 0;
		for(int i =0, endI = mElreviaAnimationStep.Length; i < endI; i++){
			if(mElreviaAnimationStep[i] != null && mElreviaAnimationStep[i].Count > 0){
				count++;
			}
		}
		
		return count;
	}

	private void OnGridAnimationComplete (bool aSuccess){
		AbstractSingleton<GameScoreController>.Instance.ProcessScoreAction(EScoreAction.Slingo, mElreviaCount);
		ProcessNextStep(aSuccess);
	}

}
