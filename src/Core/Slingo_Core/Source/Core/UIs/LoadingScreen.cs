using BelmeZa;

/// <summary>
/// The game's loading screen (EScreens.Game.LoadingScreen): shown between two game screens while the LoadingManager
/// unloads the previous screen's data and preloads the next one's; it ends when the loading is flagged as completed.
/// </summary>
public class LoadingScreen : SlingoScreenLoading
{
	#region Public API
	public override void FlagScreenLoadingAsCompleted()
	{
		EndLoading();
	}
	#endregion
}
