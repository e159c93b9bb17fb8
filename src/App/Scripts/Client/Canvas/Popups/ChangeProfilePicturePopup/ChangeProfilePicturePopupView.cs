/*
 * Shows the non-Facebook profile pictures from ProfileGameConfiguration on this popup's textures
 * and passes clicks to the controller. OnStart gives texture i the configuration's picture i, a
 * click on a texture is turned back into that same index, and Destroy clears the textures again.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ChangeProfilePicture popup view.
/// Shows the non-Facebook profile pictures, each a button.
/// </summary>
[RequireComponent(typeof(ChangeProfilePicturePopupController))]
public class ChangeProfilePicturePopupView : PopupSlideView
{
	#region Exposed

	public UILabel m_TitleLabel = null;
	// One a picture of ProfileGameConfiguration's non-Facebook list, in its order.
	public List<UITexture> m_PictureTextures = null;
	public LabelButton m_CancelButton = null;

	#endregion

	#region StandaloneView Impl

	protected override void Destroy()
	{
		foreach (UITexture picture in m_PictureTextures)
		{
			// Releases the pictures assigned in OnStart.
			picture.mainTexture = null;
		}
	}

	protected override void OnStart()
	{
		for (int i = 0; i < m_PictureTextures.Count; i++)
		{
			// The texture's position in the list is the picture index; a loaded picture that is
			// not a Texture leaves the slot empty.
			m_PictureTextures[i].mainTexture = ScriptableConfiguration<ProfileGameConfiguration>.Instance.GetNonFacebookPictureRDataAt(i).target as Texture;
		}
	}

	private ChangeProfilePicturePopupController TypedController
	{
		// Null if the controller is of another type.
		get { return mController as ChangeProfilePicturePopupController; }
	}

	protected override void Localize()
	{
		m_TitleLabel.text = EProfileStringId.GetString(EProfileStringId.PROFILE_BTN_EDIT);
		m_CancelButton.Label.text = EGeneralStringId.GetString(EGeneralStringId.GENERAL_CANCEL);
	}

	#endregion

	#region Events

	protected override void RegisterEvents()
	{
		foreach (UITexture picture in m_PictureTextures)
		{
			// Picture clicks go through this view so they can be turned into an index; the cancel
			// button goes straight to the controller.
			UIEventListener.Get(picture.gameObject).onClick += OnPictureClicked;
		}
		UIEventListener.Get(m_CancelButton.gameObject).onClick += TypedController.OnCancelButtonClicked;
	}

	protected override void UnregisterEvents()
	{
		foreach (UITexture picture in m_PictureTextures)
		{
			UIEventListener.Get(picture.gameObject).onClick -= OnPictureClicked;
		}
		UIEventListener.Get(m_CancelButton.gameObject).onClick -= TypedController.OnCancelButtonClicked;
	}

	private void OnPictureClicked(GameObject aGameObject)
	{
		// The index is the clicked texture's position in the list: a click on the third texture
		// gives 2, and the controller picks picture 2.
		TypedController.OnPictureClicked(m_PictureTextures.FindIndex(aPicture => aPicture.gameObject == aGameObject));
	}

	#endregion
}
