using System;
using UnityEngine;

/// <summary>
/// The controller and view require each other, so adding either component adds both.
/// </summary>
[RequireComponent(typeof(PasswordLoginPanelView))]
public class PasswordLoginPanelController : BaseStandaloneController {
    #region Event
    public event Action<LoginController.EEmailLoginStatus> OnEmailLoginStatusUpdated;
    #endregion

    protected override void Destroy() {
        // Clearing the event drops every subscriber reference held by this panel.
        OnEmailLoginStatusUpdated = null;
    }

    #region Public Methods
    /// <summary>
    /// Shows the panel GameObject.
    /// </summary>
    public void Show() {
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the panel GameObject.
    /// </summary>
    public bool Hide() {
        // The result tells the caller whether this call actually hid a visible panel.
        if (gameObject.activeSelf) {
            gameObject.SetActive(false);
            return true;
        }
        return false;
    }
    #endregion

    #region Model Accessors
    /// <summary>
    /// Creates the model.
    /// </summary>
    protected override void CreateModel() {
        mModel = new PasswordLoginPanelModel();
    }

    /// <summary>
    /// Returns the typed model, must be called after <see cref="CreateModel" /> method has been called.
    /// </summary>
    /// <value>The typed model.</value>
    private PasswordLoginPanelModel TypedModel {
        // This is null unless the model is a PasswordLoginPanelModel, which CreateModel always
        // assigns.
        get { return mModel as PasswordLoginPanelModel; }
    }

    /// <summary>
    /// Returns the typed view, must be called after Awake or OnEnable method have been called.
    /// </summary>
    /// <value>The typed view.</value>
    private PasswordLoginPanelView TypedView {
        get { return mView as PasswordLoginPanelView; }
    }

    public string InputPassword {
        get { return TypedModel.InputPassword; }
    }
    #endregion

    #region Password Error Message
    /// <summary>
    /// Asks the View to display the mismatch password error.
    /// </summary>
    public void DisplayPasswordMismatchError() {
        TypedView.DisplayPasswordMismatchError();
    }
    #endregion

    #region Event Handling 
    /// <summary>
    /// Handles the action when the user cancels the process.
    /// </summary>
    /// <param name="aGameObject"></param>
    public void OnCancelButtonClicked(GameObject aGameObject) {
        RaiseEmailLoginStatusUpdated(LoginController.EEmailLoginStatus.CanceledPasswordInput);
    }

    /// <summary>
    /// Handles the action when the user clicks on the accept button.
    /// </summary>
    /// <param name="aGameObject"></param>
    public void OnAcceptButtonClicked(GameObject aGameObject) {
        // The view's value is already trimmed, so surrounding spaces never count toward the
        // minimum.
        string inputPassword = TypedView.InputPassword;

        // Only the minimum length is checked here. The maximum is enforced by the input's
        // character limit.
        if (TypedModel.IsPasswordValid(inputPassword)) {
            TypedModel.UpdatePassword(inputPassword);
            // The model is updated before raising, so listeners reading InputPassword see the new
            // value.
            RaiseEmailLoginStatusUpdated(LoginController.EEmailLoginStatus.PasswordInputByUser);
        }
        else {
            TypedView.DisplayPasswordLengthError();
        }
    }

    public void OnForgotPasswordButtonClicked(GameObject aGameObject) {
        RaiseEmailLoginStatusUpdated(LoginController.EEmailLoginStatus.ForgotPassword);
    }

    private void RaiseEmailLoginStatusUpdated(LoginController.EEmailLoginStatus aStatus) {
        if (OnEmailLoginStatusUpdated != null) {
            OnEmailLoginStatusUpdated(aStatus);
        }
    }
    #endregion Event Handling 
}
