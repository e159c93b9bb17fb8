/*
 * Opens and closes the lobby's slide-in side panel and routes its menu buttons to slide-in
 * screens. mIsOpened records the panel state and changes only when the view's Show or Hide reports
 * success, with the slide sound played only then. A click on the blocker is passed to
 * MainMenuController's slide-in button handler.
 */
using System;
using UnityEngine;
using BelmeZa;

[RequireComponent(typeof(LobbySlideInPanelView))]
public class LobbySlideInPanelController : BaseStandaloneController {
    /* ########################### SIBLINGS ########################### */
    public MainMenuController m_MainMenuController;

    /* ########################### FIELDS ########################### */
    private Boolean mIsOpened = false;

    /* ########################### CONVENTIONAL UNITY METHODS ########################### */
    protected override void Destroy() {
    }

    /* ########################### PUBLIC ########################### */
    public void Toggle() {
        // Chooses by the recorded state, not by asking the view.
        if(mIsOpened) {
            Hide();
        } else {
            Show();
        }
    }

    public void Show() {
        // Already open: no view call and no sound.
        if(mIsOpened == true) {
            return;
        }

        // Shows the panel
        if(TypedView.Show()) {
            // Updates the state
            mIsOpened = true;

            // Plays the sound
            MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.MenuSlide);
        }
    }

    public Boolean Hide() {
        // Returns false only when the panel was not recorded as open; otherwise true, even when
        // the view's Hide did not succeed and the state stayed open.
        if(mIsOpened == false) {
            return false;
        }

        // Hides the panel
        if(TypedView.Hide()) {
            // Updates the state
            mIsOpened = false;

            // Plays the sound
            MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.MenuSlide);
        }
        return true;
    }

    public Boolean IsOpened {
        get {
            return mIsOpened;
        }
    }

    public void OnInterruption() {
        TypedView.AdjustCameraOnInterruptionReturn();
    }

    /* ########################### CONVENIENCE ########################### */
    private LobbySlideInPanelView TypedView {
        get {
            return mView as LobbySlideInPanelView;
        }
    }

    /* ########################### EVENTS ########################### */
    // UI
    public void OnBlockerClicked(GameObject aGameObject) {
        m_MainMenuController.OnSlideInPanelButtonClicked();
    }

    // Handling
    public void OnProfileButtonClicked(GameObject aGameObject) {
        // Facebook users get the Facebook profile slide-in; everyone else gets the plain profile
        // slide-in.
        Boolean isFacebookLogin = MonoSingleton<FacebookModule>.Instance.IsLoggedAsFacebookUser;

        if(isFacebookLogin) {
            MonoSingleton<SlideInManager>.Instance.ShowSlideIn(EScreens.SlideInContent.ProfileFacebookSlideInScreen);
        } else {
            MonoSingleton<SlideInManager>.Instance.ShowSlideIn(EScreens.SlideInContent.ProfileSlideInScreen);
        }
    }

    public void OnHowToPlayButtonClicked(GameObject aGameObject) {
        MonoSingleton<SlideInManager>.Instance.ShowSlideIn(EScreens.SlideInContent.HowToPlaySlideInScreen);
    }

	public void OnLeaderboardButtonClicked(GameObject aGameObject) {
		MonoSingleton<SlideInManager>.Instance.ShowSlideIn(EScreens.SlideInContent.LeaderboardScreen);
	}

    public void OnSettingsButtonClicked(GameObject aGameObject) {
        MonoSingleton<SlideInManager>.Instance.ShowSlideIn(EScreens.SlideInContent.OptionsSlideInScreen);
    }
}
