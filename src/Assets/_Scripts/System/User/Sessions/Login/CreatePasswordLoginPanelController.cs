/*
 * Controller of the password-creation panel. It turns the view's Cancel and Accept clicks into
 * LoginController.EEmailLoginStatus values raised through OnEmailLoginStatusUpdated. On Accept it
 * reads the trimmed password held by the view and checks it against the model's minimum length. It
 * then either stores the password in the model and reports EmailWithPasswordInputByUser, or asks
 * the view to show the length error.
 */
using UnityEngine;
using System;
using BelmeZa;

[RequireComponent(typeof(CreatePasswordLoginPanelView))]
public class CreatePasswordLoginPanelController : BaseStandaloneController 
{
	#region private vars ------------------------------------------------------
	/// <summary>
	/// Listeners receive EmailLoginCanceled from Cancel or EmailWithPasswordInputByUser from a
	/// valid Accept.
	/// </summary>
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
	/// Returns true only when the panel was active and has just been hidden, so callers can tell
	/// whether anything changed.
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
		mModel = new CreatePasswordLoginPanelModel();
	}

	private CreatePasswordLoginPanelModel TypedModel
	{
		get { return mModel as CreatePasswordLoginPanelModel; }
	}

	private CreatePasswordLoginPanelView TypedView
	{
		get { return mView as CreatePasswordLoginPanelView; }
	}
	#endregion ---------------------------------------------------------------------------------
	/// <summary>
	/// Taken from the model, which only gets a value after a valid Accept; until then it is null.
	/// </summary>
	public string InputPassword
	{
		get { return TypedModel.InputPassword; }
	}
	
	public void OnCancelButtonClicked(GameObject aGameObject)
	{
		RaisePasswordLoginStatusUpdated(LoginController.EEmailLoginStatus.EmailLoginCanceled);
	}

	public void OnAcceptButtonClicked(GameObject aGameObject)
	{
		string password = TypedView.InputPassword;
		// The model checks only the minimum length. The view enables Accept only when both fields
		// pass and match, so a click reaching here has already been matched.
		if (TypedModel.IsPasswordValid(password))
		{
			TypedModel.UpdatePassword(password);
			RaisePasswordLoginStatusUpdated(LoginController.EEmailLoginStatus.EmailWithPasswordInputByUser);
		}
		else
		{
			TypedView.DisplayPasswordLengthError();
		}
	}

	private void RaisePasswordLoginStatusUpdated (LoginController.EEmailLoginStatus aStatus)
	{
		if (OnEmailLoginStatusUpdated != null)
			OnEmailLoginStatusUpdated(aStatus);
	}
}
