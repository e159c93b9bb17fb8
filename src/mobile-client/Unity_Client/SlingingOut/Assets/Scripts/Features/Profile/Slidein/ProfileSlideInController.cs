/*
 * Handles the player's actions on the profile slide-in and creates the ProfileSlideInModel that
 * the view displays. Tutorials are unblocked while the panel is tweened in and blocked again once
 * it tweens out. Button clicks become popups, a Facebook account merge or a log-out. Results come
 * back through callbacks, and only a completed log-out moves the game to the title screen.
 */
using UnityEngine;
using BelmeZa;

[RequireComponent(typeof(ProfileSlideInView))]
public class ProfileSlideInController : SlideInContentController
{
    #region MEMBERS
    private RequiredAccountDataFetcher          mRequiredAccountDataFetcher;
    #endregion

    #region MEMBER METHODS
    protected override void CreateModel()
    {
        // Called by the base controller to build the model that is later handed to the view.
        mModel = new ProfileSlideInModel();
    }
    #region MEMBER PROPERTIES
    private ProfileSlideInModel TypedModel
    {
        get { return mModel as ProfileSlideInModel; }
    }
    #endregion
    #endregion

    #region SLIDE IN CONTENT METHODS
    protected override void OnTweenInComplete()
    {
        base.OnTweenInComplete();

        // The Profile tutorial starts here only if tutorials are enabled and it has not been
        // completed yet; OnTweenOutComplete sets the block again.
        MonoSingleton<FtueModule>.Instance.BlockTutorial = false;
        if (MonoSingleton<FtueModule>.Instance.IsTutorialEnabled && !MonoSingleton<FtueModule>.Instance.IsTutorialCompleted(ETutorial.Profile))
        {
            // Uses the first screen camera, so m_ScreenCameras must hold at least one entry.
            MonoSingleton<FtueModule>.Instance.InitTutorialFromScreen(ETutorial.Profile, new Vector3(0, 0, 0), 0, 0, m_ScreenCameras[0]);
        }
    }

    protected override void OnTweenOutComplete()
    {
        base.OnTweenOutComplete();

        MonoSingleton<FtueModule>.Instance.BlockTutorial = true;
    }
    #endregion

    #region EVENT HANDLER

    public void OnBackButtonClicked()
    {
        TweenOut();
    }

    public void OnEditButtonClicked(GameObject aGameObject)
    {
        MonoSingleton<PopupManager>.Instance.ShowPopup(EScreens.Popup.POPUP_CHANGE_PROFILE_PICTURE);
    }

    public void OnFriendsButtonClicked(GameObject aGameObject)
    {
        // Asks whether to link to Facebook. OnNoFriendConfirmationPopupClosed starts the link only
        // when the player presses Okay; cancel does nothing.
        ConfirmationPopupData sPopupData    = new ConfirmationPopupData();
        sPopupData.MessageLocalizationId    = EProfileStringId.GetLocalizationId(EProfileStringId.PROFILE_LABEL_FRIENDNOFB);
        sPopupData.TitleLocalizationId      = EProfileStringId.GetLocalizationId(EProfileStringId.PROFILE_BTN_LINKTOFACEBOOK);
        sPopupData.ButtonCancelLocalizationId = EGeneralStringId.GetLocalizationId(EGeneralStringId.GENERAL_CANCEL);
        sPopupData.ButtonOkayLocalizationId = EGeneralStringId.GetLocalizationId(EGeneralStringId.GENERAL_ACCEPT);
        sPopupData.PopupClosedCallback      = OnNoFriendConfirmationPopupClosed;
        MonoSingleton<PopupManager>.Instance.ShowPopup(sPopupData);
    }

    private void OnNoFriendConfirmationPopupClosed(EPopupResult aPopupResult)
    {
        if (aPopupResult == EPopupResult.Okay)
        {
            // Passes null because OnLinkToFacebookButtonClicked ignores its GameObject argument.
            OnLinkToFacebookButtonClicked(null);
        }
    }

    public void OnLinkToFacebookButtonClicked(GameObject aGameObject)
    {
        LinkEmailAccountToFacebook();
    }

    public void OnLogOutButtonClicked(GameObject aGameObject)
    {
        // The completion handler is subscribed before LogOut runs, so an immediate completion is
        // still received.
        LogOutHandler   sLogOutHandler = new LogOutHandler();
        sLogOutHandler.OnLogOutProcessComplete  += OnLogOutProcessComplete;
        sLogOutHandler.LogOut();
    }

    void OnLogOutProcessComplete(LogOutHandler aInstance)
    {
        aInstance.OnLogOutProcessComplete       -= OnLogOutProcessComplete;
        // The result is read before Destroy, so it is captured while the handler instance is still
        // intact.
        var sIsLogOutComplete = aInstance.IsLogOutComplete;
        aInstance.Destroy();

        // A failed log-out leaves the player on the profile. Success clears local tutorial
        // progress and returns to the title screen.
        if (sIsLogOutComplete)
        {
            MonoSingleton<FtueModule>.Instance.ResetTutorialsLocalOnly();
            SlingoScreenManager.Instance.ChangeScreen(EScreens.Game.TitleScreen);
        }
    }

    #endregion

    #region LOCAL METHODS
    private void LinkEmailAccountToFacebook()
    {
        // Shows a waiter and routes the merge result to AppManager before starting the merge, so
        // the completion event is not missed.
        MonoSingleton<WaiterManager>.Instance.DisplayWaiter(EScreens.Waiter.BasicWaiter);
        MonoSingleton<AuthenticationModule>.Instance.OnFacebookMergeComplete   += MonoSingleton<AppManager>.Instance.OnFacebookMergeComplete;
        MonoSingleton<AuthenticationModule>.Instance.MergeWithFacebookAccountWithValidation();
    }
    #endregion
}
