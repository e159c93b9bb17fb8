/*
 * A landing lights the five positions built from the reel index with the joker glow and completes
 * at once. A daub turns that glow off, scores EScoreAction.Joker through GameScoreController and
 * completes the daub synchronously.
 */
using System.Collections.Generic;

using UnityEngine;

using BelmeZa;

public class JokerTile : AbstractTile
{
	private GridController mGridController;
	
	public JokerTile(GridController aGridController)
	{
		mGridController = aGridController;
	}
	
	public override void Destroy()
	{
		mGridController = null;
		base.Destroy();
	}
	
	public override void ProcessEffect(int aReelIndex)
    {
		MatchLauncher.StatsTracker.UsedJokers++;
		
		AudioManager.Instance.PlaySound(ESoundId.JokerReelDrop);
		
		List<GameData.Pos> tPos = new List<GameData.Pos>();
		
		for(int i = 0; i < 5; i++)
		{
			tPos.Add(new GameData.Pos(aReelIndex, i));
		}
		
		mGridController.SetCaseGlow(EGlowType.Joker, tPos, true);
		
		this.OnEffectComplete();
    }
	
	public override void ProcessDaub(int aReelIndex, int aColumn, int aLine)
    {
		// Rebuilds the same positions that ProcessEffect lit, so exactly those lose their glow.
		List<GameData.Pos> tPos = new List<GameData.Pos>();
		
		for(int i = 0; i < 5; i++)
		{
			tPos.Add(new GameData.Pos(aReelIndex, i));
		}
		
		mGridController.SetCaseGlow(EGlowType.Joker, tPos, false);
		
        AbstractSingleton<GameScoreController>.Instance.ProcessScoreAction(EScoreAction.Joker);
		this.OnDaubComplete(aReelIndex);
    }
}
