using UnityEngine;

/// <summary>
/// ChangeProfilePicture popup controller.
/// The e-mail user picks one of the profile pictures the account data loads as their own (kept on this device: the
/// server has no call for it). Returns EPopupResult.Okay once a picture is picked.
/// </summary>
[RequireComponent(typeof(ChangeProfilePicturePopupView))]
public class ChangeProfilePicturePopupController : PopupSlideController
{
	#region Buttons

	public void OnPictureClicked(int aPictureIndex)
	{
		ScriptableConfiguration<ProfileGameConfiguration>.Instance.ChooseNonFacebookPicture(BelmeZa.MonoSingleton<AuthenticationModule>.Instance.UserDatabaseId, aPictureIndex);

		mPopupResult = EPopupResult.Okay;
		TweenOut();
	}

	public void OnCancelButtonClicked(GameObject aGameObject)
	{
		mPopupResult = EPopupResult.Cancel;
		TweenOut();
	}

	#endregion
}
