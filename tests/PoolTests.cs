using BelmeZa;
using UnityEngine;
using Xunit;

public class PoolTests
{
	// The "GameGrid" pool group preloads the score animation prefab from Resources, hands an instance
	// out under the grid (ScoreAnimation.Create) and takes it back when its animation ends.
	[Fact]
	public void PoolGroupPreloadsHandsOutAndTakesBack()
	{
		LocalizationTests.UseRepositoryResources();
		var manager = new GameObject("SlingoPoolManager").AddComponent<SlingoPoolManager>();
		PoolGroup group = SlingoPoolManager.Instance.GetPoolGroup("GameGrid");
		RData prefab = SlingoPoolManager.Instance.GetRData("Prefabs/Game/Animation", "ScoreAnimation", typeof(GameObject));
		// Preloads 3 inactive instances.
		group.AddPool(prefab, 3, EPoolType.DefaultPool.PoolOption);

		bool loaded = false;
		group.Load(g => loaded = true);
		// Loading may take several frames; the wait gives up after 10.
		for (int i = 0; i < 10 && !loaded; i++) Engine.Frames(1);
		Assert.True(loaded && group.IsLoaded);
		IPool pool;
		Assert.True(group.GetPool(prefab, out pool));
		Transform storage = ((MonoBehaviour)pool).transform;
		// Preloaded instances are children of the pool's transform until they are handed out.
		Assert.Equal(3, storage.childCount);
		Assert.False(storage.GetChild(0).gameObject.activeSelf);

		ScoreAnimation.AnimationPoolGroup = group;
		ScoreAnimation.AnimationRData = prefab;
		var grid = new GameObject("Grid");
		ScoreAnimation.Create(120, grid);
		// One instance is handed out, so 3 - 1 = 2 stay in storage.
		Assert.Equal(2, storage.childCount);
		Transform shown = grid.transform.GetChild(0);
		Assert.True(shown.gameObject.activeSelf);
		Assert.Equal("+120", shown.GetComponent<ScoreAnimation>().m_Label.text);

		// Forty frames let the animation end and the instance go back, so storage holds 3 again.
		Engine.Frames(40);
		Assert.Equal(0, grid.transform.childCount);
		Assert.Equal(3, storage.childCount);
		Assert.False(shown.gameObject.activeSelf);

		Object.Destroy(grid);
		Object.Destroy(manager.gameObject);
		Engine.Frames(1);
	}

	// A cycling pool that has handed out all its instances takes back the oldest one and hands it out again;
	// a capped pool then has none to give.
	[Fact]
	public void CyclingPoolReusesOldestAndCappedPoolRunsOut()
	{
		var manager = new GameObject("PoolManager").AddComponent<PoolManager>();
		PoolGroup group = PoolManager.Instance.GetPoolGroup("Tiles");
		var original = new GameObject("Tile");
		group.AddPool(original, "cycling", 2, EPoolType.CyclingPool.PoolOption);
		group.AddPool(original, "capped", 1, EPoolType.CappedPool.PoolOption);
		group.Load();
		Engine.Frames(3);
		Assert.True(group.IsLoaded);

		GameObject first = group.GetInstance("cycling");
		GameObject second = group.GetInstance("cycling");
		Assert.NotSame(first, second);
		// The cycling pool holds 2, so the third request gets the oldest one, the first, again.
		Assert.Same(first, group.GetInstance("cycling"));

		Assert.NotNull(group.GetInstance("capped"));
		// The capped pool holds 1, so the second request gets null.
		Assert.Null(group.GetInstance("capped"));

		Object.Destroy(original);
		Object.Destroy(manager.gameObject);
		Engine.Frames(1);
	}
}
