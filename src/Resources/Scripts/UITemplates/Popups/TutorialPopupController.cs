/// <summary>
/// Controls the tutorial popup, exposes its data typed as TutorialPopupData, and ignores the back
/// button.
/// </summary>
[UnityEngine.RequireComponent( 
	typeof( TutorialPopupView )
)]
public class TutorialPopupController : BasePopupController 
{
    public TutorialPopupController()
	{

	}

	public TutorialPopupData TypedPopupData
	{
		get
		{
			return mPopupData as TutorialPopupData;
		}
	}

	private TutorialPopupView TypedView
	{
		get
		{
			return mView as TutorialPopupView;
		}
	}

    /// <summary>
    /// Empty, so back presses leave the tutorial popup open.
    /// </summary>
    public override void ExecuteBackButton() 
    {
	}
}
