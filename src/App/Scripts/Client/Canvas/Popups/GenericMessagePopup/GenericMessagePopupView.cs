using System;

using UnityEngine;

/// <summary>
/// GenericMessage popup view.
/// Listens for an EPopupState and slides the popup into the required position.
/// </summary>
[RequireComponent(typeof(GenericMessagePopupController))]
public class GenericMessagePopupView : PopupSlideView
{
	#region Exposed
	public UILabel				m_TitleLabel								= null;	
	public UILabel				m_MessageLabel								= null;	
	public LabelButton			m_OkayButton								= null;
	#endregion

	#region Non-exposed

	#endregion

	#region StandaloneView Impl
	    protected override void Destroy()
	{
	}

	private GenericMessagePopupController TypedController
	{
		get { return mController as GenericMessagePopupController; }
	}

	protected override void Localize()
	{
		// Popup data must be a GenericMessagePopupData, because the cast yields null for any other
		// type.
		GenericMessagePopupData aData = mController.PopupData as GenericMessagePopupData;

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
		if(aData.ButtonLocalizationId != null)
		{
			m_OkayButton.Label.text = LocalizerManager.Instance.GetString(aData.ButtonLocalizationId);	
		}
		else if(aData.KeepPopupOpen)
		{
		    m_OkayButton.gameObject.SetActive(false);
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
		UIEventListener.Get(m_OkayButton.gameObject).onClick += TypedController.OnOkayButtonClicked;
	}

	protected override void UnregisterEvents()
	{
		// Unity's null check skips a button already destroyed during teardown.
		if(m_OkayButton != null)
		{
			UIEventListener.Get(m_OkayButton.gameObject).onClick -= TypedController.OnOkayButtonClicked;
		}
	}

	#endregion

	#region Buttons

	#endregion

	#region Queries

	#endregion
}
