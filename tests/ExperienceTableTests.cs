using Xunit;

// The experience table InventoryModule builds from LevelConfig (stepPerLevel, maxLevel).
public class ExperienceTableTests
{
	[Fact]
	public void LevelsFollowTheGrowingSteps()
	{
		// The steps between level starts are 100, 100, 200, 300.
		var table = new ExperienceTable(5, 100);
		table.Initialize();

		// Levels start at 0, 100, 200, 400, 700 experience.
		Assert.Equal(1, table.GetLevelFromExperience(99));
		Assert.Equal(2, table.GetLevelFromExperience(100));
		Assert.Equal(4, table.GetLevelFromExperience(699));
		Assert.Equal(5, table.GetLevelFromExperience(100000));
		Assert.Equal(200, table.GetLevelLowerLimit(3));
		// The upper limit of level 3 is where level 4 starts.
		Assert.Equal(400, table.GetLevelUpperLimit(3));
		// 700 - 400 = 300.
		Assert.Equal(300, table.GetRequiredExperienceAtLevel(4));
		// The last level has no upper limit; out-of-range levels give 0.
		Assert.Equal(0, table.GetLevelUpperLimit(5));
		Assert.Equal(0, table.GetLevelLowerLimit(6));
	}
}
