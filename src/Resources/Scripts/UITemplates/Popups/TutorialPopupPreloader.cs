/// <summary>
/// Removes each stored resource's pool from the popup pool, then empties the list so that no pool
/// is removed twice.
/// </summary>
public class TutorialPopupPreloader : Preloader 
{
    public TutorialPopupPreloader()
    {

    }

	protected override void UnloadStoredRData()
	{
		for( int i = 0, count = mLoadedRDataList.Count; i < count; ++i )
		{
			SlingoPoolManager.Instance.PopupPool.RemovePool( mLoadedRDataList[ i ] );
		}
		mLoadedRDataList.Clear();
	}
}
