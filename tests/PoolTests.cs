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
		group.AddPool(prefab, 3, EPoolType.DefaultPool.PoolOption);

		bool loaded = false;
		group.Load(g => loaded = true);
		for (int i = 0; i < 10 && !loaded; i++) Engine.Frames(1);
		Assert.True(loaded && group.IsLoaded);
		IPool pool;
		Assert.True(group.GetPool(prefab, out pool));
		Transform storage = ((MonoBehaviour)pool).transform;
		Assert.Equal(3, storage.childCount);
		Assert.False(storage.GetChild(0).gameObject.activeSelf);

		ScoreAnimation.AnimationPoolGroup = group;
		ScoreAnimation.AnimationRData = prefab;
		var grid = new GameObject("Grid");
		ScoreAnimation.Create(120, grid);
		Assert.Equal(2, storage.childCount);
		Transform shown = grid.transform.GetChild(0);
		Assert.True(shown.gameObject.activeSelf);
		Assert.Equal("+120", shown.GetComponent<ScoreAnimation>().m_Label.text);

		Engine.Frames(40);
		Assert.Equal(0, grid.transform.childCount);
		Assert.Equal(3, storage.childCount);
		Assert.False(shown.gameObject.activeSelf);

		Object.Destroy(grid);
		Object.Destroy(manager.gameObject);
		Engine.Frames(1);
	}
}
