/*
 * Creates the friend-selection model and exposes the selected friend to callers. The back button
 * tweens the slide-in out. Invite sends a Facebook app request, and choosing a friend closes the
 * most recent slide-in.
 */
using Facebook.Unity;
using BelmeZa;

[UnityEngine.RequireComponent(typeof(FriendSelectionSlideInView))]
public class FriendSelectionSlideInController : SlideInContentController
{
	protected override void CreateModel()
	{
		mModel = new FriendSelectionSlideInModel();
	}

	protected FriendSelectionSlideInModel TypedModel { get { return mModel as FriendSelectionSlideInModel; } }
	/// <summary>
	/// Becomes true once a row's SelectFriend call has stored a player in the model.
	/// </summary>
	public bool IsFriendSelected { get { return TypedModel.SelectedFriend != null; } }
	public AbstractPlayer SelectedFriend { get { return TypedModel.SelectedFriend; } }



	public void OnBackButtonClicked()
	{
		TweenOut();
	}

	public void OnInviteFriendButtonClicked()
	{
		// Sends a Facebook app request that contains only a message. AppManager's
		// OnFriendInviteClosed receives the result.
		FB.AppRequest("Come and play with me!", null, null, null, null, null, null, MonoSingleton<AppManager>.Instance.OnFriendInviteClosed);
	}

	public void OnFriendSelected()
	{
		MonoSingleton<SlideInManager>.Instance.CloseLatestSlideIn();
	}
}
