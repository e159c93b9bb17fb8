using UnityEngine;

/// <summary>
/// BlockerMessage popup view.
/// Listens for an EPopupState and slides the popup into the required position.
/// </summary>
[RequireComponent(typeof(BlockerMessagePopupController))]
public class BlockerMessagePopupView : PopupSlideView
{
    protected override void Destroy()
	{
	}
    #region Exposed

	#endregion

	#region Non-exposed

	#endregion

	#region StandaloneView Impl

	private BlockerMessagePopupController TypedController
	{
		get { return mController as BlockerMessagePopupController; }
	}

	/// <summary>
	/// Nothing to localize, because this view exposes no labels.
	/// </summary>
	protected override void Localize()
	{
	}
	#endregion

}
