using BelmeZa;
using UnityEngine;
using Xunit;

public class RetinaTests
{
	// Resources/Configs/RetinaConfig holds the reference definition only (HD, 800 to 2000 pixels high):
	// a 1920 pixel high screen is HD, and the UI grows by 1920 / 1536.
	[Fact]
	public void PicksTheDefinitionForTheScreenHeight()
	{
		LocalizationTests.UseRepositoryResources();
		var manager = new GameObject("NGUIRetinaManager").AddComponent<NGUIRetinaManager>();
		// Empty until the first frame picks a definition.
		Assert.Equal(string.Empty, manager.CurrentDefUsed);
		Engine.Frames(1);

		// The screen height all the numbers below rest on.
		Assert.Equal(1920, Screen.height);
		Assert.Equal("HD", manager.CurrentDefUsed);
		// 1920 / 1536 = 1.25, compared to 3 decimal places.
		Assert.Equal(1920f / 1536f, manager.GetPixelSize(0, null), 3);
		Assert.Equal(1f, manager.ResolutionFactor(0, "Atlases_", null));
		Object.Destroy(manager.gameObject);
		Engine.Frames(1);
	}
}
