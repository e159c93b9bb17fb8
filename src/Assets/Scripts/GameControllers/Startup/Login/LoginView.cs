/*
 * Shows the login screen's labels and buttons: Localize fills their texts, OnModelReady connects
 * the Facebook and email button clicks to LoginController's handlers or disables a button whose
 * login type the model reports as off, and UnregisterEvents removes those click handlers again.
 */
using UnityEngine;

public class LoginView : BaseGameView {
	public UILabel			m_FacebookDisclaimerLabel;
	public UILabel			m_MoreFunLabel;
    public UILabel			m_NoFacebookLabel;
	
	public LabelButton		m_FacebookButton;
	public LabelButton		m_EmailButton;

    protected override void Destroy() {
    }

    /* ########################### CONVENIENCE ########################### */
    private LoginController TypedController {
        get {
            return mController as LoginController;
        }
    }

    /* ########################### ABSTRACT ########################### */
    protected override void Localize() {
		m_FacebookButton.Label.text											= ETitlescreenStringId.GetString(ETitlescreenStringId.TITLESCREEN_BUTTON_FACEBOOK);
        m_MoreFunLabel.text													= ETitlescreenStringId.GetString(ETitlescreenStringId.TITLESCREEN_LABEL_SIGNINFACEBOOK);
        m_EmailButton.Label.text											= ETitlescreenStringId.GetString(ETitlescreenStringId.TITLESCREEN_BUTTON_EMAIL);
		m_FacebookDisclaimerLabel.text										= ETitlescreenStringId.GetString(ETitlescreenStringId.TITLESCREEN_LABEL_SIGNINFACEBOOKDISCLAIMER);
		m_NoFacebookLabel.text												= ETitlescreenStringId.GetString(ETitlescreenStringId.TITLESCREEN_LABEL_SIGNINEMAIL);
    }

    public override void OnModelInitialized(BaseModel aModel) {
    }

    public override void OnModelReady(BaseModel aModel) {
        LoginModel loginModel = aModel as LoginModel;
        if(loginModel.IsFacebookLoginEnabled) {
            // With both model getters returning true, both buttons are always wired and never
            // disabled.
            UIEventListener.Get(m_FacebookButton.gameObject).onClick += TypedController.OnFacebookButtonClicked;
        } else {
            m_FacebookButton.IsEnabled = false;
        }

        if(loginModel.IsEmailLoginEnabled) {
            UIEventListener.Get(m_EmailButton.gameObject).onClick += TypedController.OnEmailButtonClicked;
        } else {
            m_EmailButton.IsEnabled = false;
        }
    }

    public override void OnModelUpdated(BaseModel aModel) {
    }

    protected override void OnStart() {
    }

    protected override void RegisterEvents() {
    }

    protected override void UnregisterEvents() {
        // Null checks cover buttons already destroyed; removing a handler that was never added
        // leaves a C# delegate unchanged.
        if(m_FacebookButton != null) {
            UIEventListener.Get(m_FacebookButton.gameObject).onClick -= TypedController.OnFacebookButtonClicked;
        }

        if(m_EmailButton != null) {
            UIEventListener.Get(m_EmailButton.gameObject).onClick -= TypedController.OnEmailButtonClicked;
        }
    }
}
