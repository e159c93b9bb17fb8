using System.Collections;
using BelmeZa;

/// <summary>
/// Handles the loading of all data that is required at start of MainMenu state
/// </summary>
public class MainMenuPreloader : Preloader 
{
	/// <summary>
	/// The callback is optional; it is invoked only when set.
	/// </summary>
	void OnPoolLoaded(PoolGroup aPoolGroup)
	{
		if(mPreloadCallback != null)
		{
			mPreloadCallback();
		}
	}

    /// <summary>
    /// Nothing to release.
    /// </summary>
    protected override IEnumerator UnloadCoroutine()
    {
        yield break;
    }
}
