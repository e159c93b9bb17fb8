/*
 * Controller of the email sign-in panel. Cancel maps to EmailLoginCanceled. On Accept, the view's
 * trimmed email is checked against the model's pattern. A match hides the error, stores the
 * address in the model and raises EmailInputByUser; a mismatch shows the format error and raises
 * nothing.
 */
using UnityEngine;
using System;
using BelmeZa;

[RequireComponent(typeof(EmailLoginPanelView))]
public class EmailLoginPanelController : BaseStandaloneController 
{
	#region private vars ------------------------------------------------------
	public event Action<LoginController.EEmailLoginStatus> OnEmailLoginStatusUpdated;
	#endregion ----------------------------------------------------------------
	
	protected override void Destroy()
	{
		OnEmailLoginStatusUpdated = null;
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Returns true only when the panel was active and has just been hidden.
	/// </summary>
	public bool Hide()
	{
		if (gameObject.activeSelf)
		{
			gameObject.SetActive(false);
			return true;
		}
		return false;
	}

	#region common -----------------------------------------------------------------------------
	protected override void CreateModel()
	{
		mModel = new EmailLoginPanelModel();
	}

	private EmailLoginPanelView TypedView
	{
		get { return mView as EmailLoginPanelView; }
	}
	
	private EmailLoginPanelModel TypedModel
	{
		get { return mModel as EmailLoginPanelModel; }
	}
	#endregion ---------------------------------------------------------------------------------
	
	/// <summary>
	/// Null until an address passes validation on Accept.
	/// </summary>
	public string InputEmailAddress
	{
		get { return TypedModel.InputEmailAddress; }
	}
	
	/// <summary>
	/// Lets code outside the panel show the format error without going through Accept.
	/// </summary>
	public void DisplayEmailFormatError()
	{
		TypedView.DisplayEmailFormatError();
	}
	
	public void OnCancelButtonClicked(GameObject aGameObject)
	{
		RaiseEmailLoginStatusUpdated(LoginController.EEmailLoginStatus.EmailLoginCanceled);
	}
	
	public void OnAcceptButtonClicked(GameObject aGameObject)
	{
		string inputEmailAddress = TypedView.InputEmailAddress;
		// The view's value is already trimmed and non-empty, because Accept is disabled while the
		// field is empty.
		if (TypedModel.IsEmailAddressValid(inputEmailAddress))
		{
			// hide email address error message
			TypedView.HideEmailError();
			
			TypedModel.UpdateEmailAddress(inputEmailAddress);
			RaiseEmailLoginStatusUpdated(LoginController.EEmailLoginStatus.EmailInputByUser);
		}
		else
		{
			// show email address error message
			TypedView.DisplayEmailFormatError();
		}
	}

	private void RaiseEmailLoginStatusUpdated (LoginController.EEmailLoginStatus aStatus)
	{
		if (OnEmailLoginStatusUpdated != null)
			OnEmailLoginStatusUpdated(aStatus);
	}
}
