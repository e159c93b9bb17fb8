using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class FrameworkCoreTests
{
	// A grid result section (weighted groups of items) draws from the match's seeded random:
	// the same seed gives the same draws.
	[Fact]
	public void SeededGridResultDrawsRepeat()
	{
		// Items weigh 1 to 6; the section draws among item 0, a group of items 1–3 weighing 5 and
		// a group of items 4–5 weighing 3.
		var items = Enumerable.Range(0, 6).Select(i => new GridResultItem(1f + i, null)).ToList();
		var section = new GridResultSection();
		section.AddPossibility(items[0]);
		section.AddPossibility(new GridResultGroup(5f, new List<AbstractGridResult> { items[1], items[2], items[3] }));
		section.AddPossibility(new GridResultGroup(3f, new List<AbstractGridResult> { items[4], items[5] }));

		CentralizedRandom.Reset(1234);
		var first = Enumerable.Range(0, 40).Select(i => items.IndexOf(section.GetRandom())).ToList();
		CentralizedRandom.Reset(1234);
		var second = Enumerable.Range(0, 40).Select(i => items.IndexOf(section.GetRandom())).ToList();

		Assert.Equal(first, second);
		// -1 would mean a draw that is not one of the items.
		Assert.DoesNotContain(-1, first);
		// More than three distinct items shows that the groups draw among their own items.
		Assert.True(first.Distinct().Count() > 3);
	}

	// The blocker stays up until every blocker type shown is hidden; showing a type twice counts once.
	[Fact]
	public void GameBlockerCountsEachTypeOnce()
	{
		var blocker = new GameObject("Blocker").AddComponent<GameBlocker>();
		// One frame lets the blocker set itself up; it starts hidden.
		Engine.Frames(1);
		Assert.False(blocker.gameObject.activeSelf);

		blocker.ShowBlocker(GameBlocker.ANIMATION_BLOCKER);
		blocker.ShowBlocker(GameBlocker.ANIMATION_BLOCKER);
		blocker.ShowBlocker(GameBlocker.SPECIAL_TILE_BLOCKER);
		// One hide clears the type shown twice, but the special-tile type still holds the blocker
		// up.
		blocker.HideBlocker(GameBlocker.ANIMATION_BLOCKER);
		Assert.True(blocker.gameObject.activeSelf);
		blocker.HideBlocker(GameBlocker.SPECIAL_TILE_BLOCKER);
		Assert.False(blocker.gameObject.activeSelf);
		Object.Destroy(blocker.gameObject);
		Engine.Frames(1);
	}

	private class Sample
	{
		public List<string> Names = new List<string>();
		[System.NonSerialized] public string Cache = "cached";
		public int Score { get; set; }
	}

	// The Cloner copies the object graph; transient fields keep the value a new object has.
	[Fact]
	public void ClonerCopiesDeepAndSkipsTransient()
	{
		// Cache is set to "changed", so a copy holding "cached" proves the field was not copied.
		var source = new Sample { Score = 7, Cache = "changed" };
		source.Names.Add("a");
		var copy = allalor.common.objectutils.Cloner.Clone(source);

		Assert.Equal(7, copy.Score);
		Assert.Equal(new[] { "a" }, copy.Names);
		Assert.NotSame(source.Names, copy.Names);
		Assert.Equal("cached", copy.Cache);
	}

	// CurrentDevice finds the storage check of this machine among the loaded types.
	[Fact]
	public void CurrentDeviceFindsStorageCheck()
	{
		// The storage check measures the folder at the persistent data path.
		Application.SetPersistentDataPath(System.IO.Path.GetTempPath());
		Assert.True(ObreVik.CurrentDevice.GetStorageFreeSpace() > 0);
		Assert.True(ObreVik.CurrentDevice.HasStorageFreeSpace(1));
	}

	// A safe lock opens only with the token it gave.
	[Fact]
	public void SafeLockOpensWithItsToken()
	{
		var safeLock = new allalor.common.locking.SafeLock();
		string token = safeLock.Lock();
		Assert.True(safeLock.IsLocked);
		// Locking again while locked throws, instead of handing out a second token.
		Assert.Throws<System.InvalidOperationException>(() => safeLock.Lock());
		safeLock.Unlock(token);
		Assert.False(safeLock.IsLocked);
	}
}
