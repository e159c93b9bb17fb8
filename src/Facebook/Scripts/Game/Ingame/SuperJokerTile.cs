/*
 * Tile effect that lights the super-joker glow on every grid cell when dropped. On daub it turns
 * the glow off, scores a SuperJoker action and completes the daub.
 */
using System.Collections.Generic;

using UnityEngine;

using Holoville.HOTween;
using BelmeZa;

public class SuperJokerTile : AbstractTile
{
	private GridController mGridController;

	public SuperJokerTile(GridController aGridController)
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
		MatchLauncher.StatsTracker.SpawnedSuperJokers++;

		MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.SuperJokerReelDrop);

		List<GameData.Pos> lGlowList = new List<GameData.Pos>();

		for (int i = 0; i < 5; ++i)
		{
			for (int j = 0; j < 5; ++j)
			{
				lGlowList.Add(new GameData.Pos(i, j));
			}
		}

		mGridController.SetCaseGlow(EGlowType.SuperJoker, lGlowList, true);

		OnEffectComplete();
	}

	/// <summary>
	/// The daubed column and line are ignored, and the glow is cleared everywhere.
	/// </summary>
	public override void ProcessDaub(int aReelIndex, int aColumn, int aLine)
	{
		List<GameData.Pos> lGlowList = new List<GameData.Pos>();

		for (int i = 0; i < 5; ++i)
		{
			for (int j = 0; j < 5; ++j)
			{
				lGlowList.Add(new GameData.Pos(i, j));
			}
		}

		mGridController.SetCaseGlow(EGlowType.SuperJoker, lGlowList, false);

		GameScoreController.Instance.ProcessScoreAction(EScoreAction.SuperJoker);

		OnDaubComplete(aReelIndex);
	}
}
