/*
 * Builds a fresh GridModel for each test from the repository's JSON templates and drives it
 * through its public rule methods, reading case status, cell properties, events and the score
 * back. NewGrid loads the cell and score templates into the template cache, resets the score
 * singleton and attaches an inactive ReelController; Done removes the singletons again. Tests daub
 * cases directly and then call ProcessSlingo, CollapseGrid or ProcessBlast themselves, so
 * detection happens only when asked.
 */
using System.Collections.Generic;
using System.IO;
using com.garrarel.slingo.templates;
using com.garrarel.snowstorm.template;
using FullSerializer;
using UnityEngine;
using Xunit;

// The rules of the 5x5 grid through the game's GridModel: daubs, slingos, blocker penalties, blast tiles, collapse.
public class GridTests
{
	/// <summary>
	/// Parses Templates/&lt;aName&gt;.json with FullSerializer, failing the test through
	/// AssertSuccess on a bad parse, then upserts the result into the template cache so
	/// GetFirstTemplate finds it.
	/// </summary>
	private static T LoadTemplate<T>(string aName) where T : Template
	{
		T template = null;
		string json = File.ReadAllText(Path.Combine(UnityStubs.Assets.Root, "Templates", aName + ".json"));
		new fsSerializer().TryDeserialize(fsJsonParser.Parse(json), ref template).AssertSuccess();
		TemplateManager.Instance.TemplateCache.Cache.Upsert(new Template[] { template });
		return template;
	}

	// A grid whose reels have not spun yet; the score starts at 0.
	private static GridModel NewGrid(out GameObject aReels)
	{
		LocalizationTests.UseRepositoryResources();
		LoadTemplate<TierCellConfig>("TierCellConfig");
		LoadTemplate<GameScoreConfig>("GameScoreConfig");
		// Destroying the score singleton gives each grid a score of 0, whatever an earlier test
		// left.
		AbstractSingleton<GameScoreController>.DestroyInstance();
		MatchLauncher.NewMatch();
		aReels = new GameObject("Reels");
		// Inactive before the ReelController is added, so Unity does not run its Awake.
		aReels.SetActive(false);
		GridModel grid = new GridModel();
		grid.SetReelController(aReels.AddComponent<ReelController>());
		grid.Initialize();
		return grid;
	}

	private static void Done(GameObject aReels)
	{
		AbstractSingleton<GameScoreController>.DestroyInstance();
		// Destroyed only when some step brought the audio singleton up.
		if (BelmeZa.MonoSingleton<BelmeZa.AudioManager>.IsInstantiated)
		{
			Object.Destroy(BelmeZa.AudioManager.Instance.gameObject);
		}
		Object.Destroy(aReels);
		Engine.Frames(1);
	}

	[Fact]
	public void EachColumnHoldsFiveDifferentNumbersOfItsRange()
	{
		GameObject reels;
		GridModel grid = NewGrid(out reels);
		for (int column = 0; column < 5; column++)
		{
			var numbers = new HashSet<int>();
			for (int line = 0; line < 5; line++)
			{
				GridCase gridCase = grid.GetGridCaseAt(column, line);
				// Column c draws from 1+15c to 15+15c: column 0 holds 1..15, column 2 holds
				// 31..45; the set checks that the five values are distinct.
				Assert.InRange(gridCase.Value, 1 + 15 * column, 15 + 15 * column);
				Assert.Equal(EGridCaseStatus.Clear, gridCase.Status);
				numbers.Add(gridCase.Value);
			}
			Assert.Equal(5, numbers.Count);
		}
		Done(reels);
	}

	[Fact]
	public void AFullLineIsASlingoThatCollapsesAndRefills()
	{
		GameObject reels;
		GridModel grid = NewGrid(out reels);
		GameScoreConfig score = TemplateManager.Instance.GetFirstTemplate<GameScoreConfig>();
		int slingos = 0;
		grid.OnSlingoDectected += (aCount, aSteps, aForced) => slingos += aCount;
		List<GameData.Pos> collapsed = null;
		grid.OnGridCollapse += (aPositions, aNewCases, aVoid) => collapsed = aPositions;

		for (int column = 0; column < 4; column++)
		{
			grid.DaubCaseAt(column, 2, true);
		}
		grid.ProcessSlingo();
		Assert.Equal(0, slingos);

		grid.DaubCaseAt(4, 2, true);
		Assert.Equal(EGridCaseStatus.Daubed, grid.GetGridCaseAt(4, 2).Status);
		// Each of the five daubs scores daub plus a tenth of it in integer division: with daub 95
		// that is 95 + 9 = 104, so 520 in all.
		Assert.Equal(5 * (score.daub + score.daub / 10), GameScoreController.Instance.GameScore);
		grid.ProcessSlingo();
		Assert.Equal(1, slingos);

		Assert.True(grid.CollapseGrid());
		Assert.Equal(5, collapsed.Count);
		for (int column = 0; column < 5; column++)
		{
			Assert.Equal(EGridCaseStatus.Clear, grid.GetGridCaseAt(column, 2).Status);
			Assert.Equal(EGridCaseStatus.Clear, grid.GetGridCaseAt(column, 0).Status);
		}
		Done(reels);
	}

	[Fact]
	public void APenaltyBlocksThenVoidsACaseAndADaubBreaksTheBlocker()
	{
		GameObject reels;
		GridModel grid = NewGrid(out reels);
		GameScoreConfig score = TemplateManager.Instance.GetFirstTemplate<GameScoreConfig>();

		grid.SetPenaltyOn(1, 1);
		Assert.Equal(EGridCaseStatus.Blocked, grid.GetGridCaseAt(1, 1).Status);
		grid.DaubCaseAt(1, 1, true);
		Assert.Equal(EGridCaseStatus.Clear, grid.GetGridCaseAt(1, 1).Status);
		// Breaking the blocker clears the case without daubing it, and the only score is
		// blockerBreak.
		Assert.Equal(score.blockerBreak, GameScoreController.Instance.GameScore);

		grid.SetPenaltyOn(3, 3);
		// A second penalty on the same case makes it a void cell, which a daub does not break: it
		// stays Blocked.
		grid.SetPenaltyOn(3, 3);
		Assert.True(grid.GetGridPropertyAt(3, 3).IsVoidCell);
		grid.DaubCaseAt(3, 3, true);
		Assert.Equal(EGridCaseStatus.Blocked, grid.GetGridCaseAt(3, 3).Status);
		Done(reels);
	}

	[Fact]
	public void ADaubedBlastTileDaubsItsWholeLine()
	{
		GameObject reels;
		GridModel grid = NewGrid(out reels);
		var arrow = new GameData.BlastTile();
		arrow.Position = new GameData.Pos(2, 4);
		arrow.Value = EBlastTile.Horizontal;
		grid.AddBlastTile(new List<GameData.BlastTile> { arrow });
		Assert.True(grid.GetGridPropertyAt(2, 4).IsSet(EBlastTile.Horizontal));

		int blasts = -1;
		grid.OnBlastDectected += (aCount, aBlast) => blasts = aCount;
		grid.DaubCaseAt(2, 4, true);
		grid.ProcessBlast();

		Assert.Equal(1, blasts);
		for (int column = 0; column < 5; column++)
		{
			Assert.Equal(EGridCaseStatus.Daubed, grid.GetGridCaseAt(column, 4).Status);
		}
		Assert.False(grid.GetGridPropertyAt(2, 4).IsBlastTile);
		Done(reels);
	}
}
