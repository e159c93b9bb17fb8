using System;

using UnityEngine;

/// <summary>
/// Confirmation popup view.
/// Listens for an EPopupState and slides the popup into the required position.
/// </summary>
[RequireComponent(typeof(ConfirmationPopupController))]
public class ConfirmationPopupView : PopupSlideView
{
	#region Exposed
	public UILabel				m_TitleLabel								= null;	
	public UILabel				m_MessageLabel								= null;	

	public LabelButton			m_CancelButton								= null;
	public LabelButton			m_OkayButton								= null;
	#endregion

	#region Non-exposed

	#endregion

	#region View Impl

	protected override void Destroy()
	{

	}

	private ConfirmationPopupController TypedController
	{
		get { return mController as ConfirmationPopupController; }
	}

	protected override void Localize()
	{
		// Popup data must be a ConfirmationPopupData, because the cast yields null for any other
		// type.
		ConfirmationPopupData aData = mController.PopupData as ConfirmationPopupData;

		// With no title id, the label keeps whatever text it already has. The same applies to the
		// message when neither source is set.
		if(aData.TitleLocalizationId != null)
		{
			m_TitleLabel.text = LocalizerManager.Instance.GetString(aData.TitleLocalizationId);
		}

		// Text can be set to be displayed directly, or via a Localization Id
		if(!String.IsNullOrEmpty(aData.SpecificMessage))
		{
			m_MessageLabel.text = aData.SpecificMessage;
		}
		else if(aData.MessageLocalizationId != null)
		{
			m_MessageLabel.text = LocalizerManager.Instance.GetString(aData.MessageLocalizationId);
		}

		// if no specific button text was set, or no localizationId could be found in the data, use a default
		if(aData.ButtonCancelLocalizationId != null)
		{
			m_CancelButton.Label.text = LocalizerManager.Instance.GetString(aData.ButtonCancelLocalizationId);	
		}
		else
		{
			m_CancelButton.Label.text = EPopupStringId.GetString(EPopupStringId.POPUP_BTN_CANCEL);
		}
		
		// if no specific button text was set, or no localizationId could be found in the data, use a default
		if(aData.ButtonOkayLocalizationId != null)
		{
			m_OkayButton.Label.text = LocalizerManager.Instance.GetString(aData.ButtonOkayLocalizationId);	
		}
		else
		{
			m_OkayButton.Label.text = EPopupStringId.GetString(EPopupStringId.POPUP_BTN_OK);
		}
    }

	#endregion

	#region Events

	protected override void RegisterEvents()
	{
		UIEventListener.Get(m_CancelButton.gameObject).onClick += OnCancelButtonClicked;
		UIEventListener.Get(m_OkayButton.gameObject).onClick += OnOkayButtonClicked;
	}

	protected override void UnregisterEvents()
	{
		// Unity's null check skips buttons already destroyed during teardown.
		if(m_CancelButton != null)
		{
			UIEventListener.Get(m_CancelButton.gameObject).onClick -= OnCancelButtonClicked;
		}
		
		if(m_OkayButton != null)
		{
			UIEventListener.Get(m_OkayButton.gameObject).onClick -= OnOkayButtonClicked;
		}
	}

	#endregion

    #region Buttons

    /// <summary>
    /// Each button maps to a fixed result, and the controller handles both the same way.
    /// </summary>
    private void OnCancelButtonClicked(GameObject aGameObject)
    {
        TypedController.OnButtonClicked(EPopupResult.Cancel);
    }

    private void OnOkayButtonClicked(GameObject aGameObject)
    {
        TypedController.OnButtonClicked(EPopupResult.Okay);
    }

    #endregion
}
