/*
 * Drives the match result screen of a challenge. Once the model is ready, it saves the finished
 * score locally for challenges the user did not create, then reacts to the view's level-up and
 * reward-sequence events. When the reward sequence ends, it may start the follow-player tutorial
 * on the opponent icon. A level-up opens a rewards popup, and closing that popup completes the
 * challenge. Completing sends a server confirmation or claim unless the model marks rewards as
 * fake, hides Next, counts the completion for ads and returns to the main menu, after an
 * interstitial if one is ready. Server and inventory callbacks are one-shot, since each handler
 * unsubscribes itself when it runs.
 */
using System.Collections.Generic;
using com.garrarel.slingo.templates;
using com.garrarel.snowstorm.template;
using allalor.common.patterns;
using BelmeZa;
using UnityEngine;

/// <summary>
/// MatchResult Screen controller.
/// </summary>
[RequireComponent(typeof(MatchResultView))]
public class MatchResultController : BaseController 
{
    #region Private Members

    private bool mIsXpAlreadyGranted = false;
    /// <summary>
    /// Tutorial started by OnRewardSequenceComplete. It stays null when none was started, which is
    /// what lets that method send the completion event instead.
    /// </summary>
    private AbstractTutorial mCurrentTutorial = null;

    #endregion

    #region Base Class Implementation (BaseController)

    /// <summary>
    /// Drops the tutorial reference and detaches the two view handlers attached in OnModelReady, so
    /// the view stops calling this controller.
    /// </summary>
    protected override void Destroy()
    {
        mCurrentTutorial = null;
        TypedView.OnPlayerLevelUp -= OnPlayerLevelUp;
        TypedView.OnRewardSequenceComplete -= OnRewardSequenceComplete;
    }

    protected override void OnStart()
    {
        MonoSingleton<BackgroundManager>.Instance.DisplayBackground(EScreens.Background.MainBackgroundScreen);
    }
    
    protected override void CreateModel()
    {
        mModel = new MatchResultModel();
    }

    protected override void OnModelReady()
    {
        base.OnModelReady();

        //In this challenge instance, we do not have an incomplete challenge running, but the last match result as to be remembered in case the app crashed.
        if (!TypedModel.IsChallengeCreatedByUser) {
            LocalChallengeData localChallengeData = MonoSingleton<LocalSaveManager>.Instance.ChallengeData;
            localChallengeData.IncompleteChallenge = new IncompleteChallenge();
            localChallengeData.IncompleteChallenge.ChallengeId = ChallengeModule.Instance.ChallengeFlowController.ActiveChallenge.ChallengeId;
            localChallengeData.IncompleteChallenge.Score = ChallengeModule.Instance.ChallengeFlowController.ActiveChallenge.UserScore;
            // Clears any pending cancel before the single Save, so both changes are written
            // together.
            localChallengeData.ClearChallengeToCancel();
            localChallengeData.Save();
        }

        // View events are attached only after the model exists, since the handlers rely on
        // TypedModel.
        TypedView.OnPlayerLevelUp += OnPlayerLevelUp;
        TypedView.OnRewardSequenceComplete += OnRewardSequenceComplete;
    }

    #endregion

    #region Public Members

    /// <summary>
    /// Instance of the model.
    /// </summary>
    private MatchResultModel TypedModel { get { return mModel as MatchResultModel; } }

    /// <summary>
    /// Instance of the typed view.
    /// </summary>
    private MatchResultView TypedView { get { return mView as MatchResultView; } }

    #endregion

    #region Event Handlers

    private void OnPlayerLevelUp() {
        RewardPopupData levelRewardsPopupData = new RewardPopupData();
        // On this path, closing the popup, whatever its result, is what completes the challenge.
        levelRewardsPopupData.PopupClosedCallback = OnLevelRewardsPopupClosed;
        PopupManager.Instance.ShowPopup(levelRewardsPopupData);
    }

    private void OnRewardSequenceComplete() {
        // The tutorial is offered only while not yet completed, and only against a human opponent
        // who is neither a Facebook player, a Facebook friend nor an in-game friend.
        if (!FtueModule.Instance.IsTutorialCompleted(ETutorial.FollowPlayer)) {
            if (TypedModel.Opponent is HumanOpponent) {
                HumanOpponent humanOpponent = (HumanOpponent) TypedModel.Opponent;
                if (!humanOpponent.IsFacebookPlayer && !FriendModule.Instance.IsFacebookFriend(((HumanOpponent) TypedModel.Opponent).FacebookId)) {
                    if (!FriendModule.Instance.IsFriend(humanOpponent.UniqueUserId.ToString())) {
                        UITexture opponentProfileIconUIPicture = TypedView.m_OpponentProfileIcon.GetComponentInChildren<UITexture>();
                        Vector3 iconPosition = opponentProfileIconUIPicture.transform.position;
                        // Clears the block that OnBackButtonClicked sets, before starting the
                        // tutorial.
                        FtueModule.Instance.BlockTutorial = false;
                        // The highlight area is the icon size padded by 10 in each dimension, so a
                        // 96x96 texture gives 106x106, placed at the icon using the first screen
                        // camera.
                        mCurrentTutorial = FtueModule.Instance.InitTutorialFromScreen(ETutorial.FollowPlayer, iconPosition, opponentProfileIconUIPicture.width + 10, opponentProfileIconUIPicture.height + 10, m_ScreenCameras[0]);
                        if (mCurrentTutorial != null)
                            mCurrentTutorial.OnActionTriggered += OnFollowFriendTutorialComplete;
                    }
                }
            } 
        }

        // The completion event is sent only when no tutorial has been started and only for human
        // opponents.
        if (mCurrentTutorial == null) {
			if (TypedModel.Opponent is HumanOpponent) {
				AppManager.Instance.CustomerService.SendEvent("challenge_complete");
			}
        }
    }

    /// <summary>
    /// Triggers the icon's friend action on the tutorial's behalf, then detaches so this runs once
    /// per tutorial.
    /// </summary>
    private void OnFollowFriendTutorialComplete() {
        TypedView.m_OpponentProfileIcon.TriggerFriendAction();
        mCurrentTutorial.OnActionTriggered -= OnFollowFriendTutorialComplete;
    }

    /// <summary>
    /// Completes the challenge, then passes the queued level-up rewards and the end of the
    /// challenge to the flow controller, in that order.
    /// </summary>
    private void OnLevelRewardsPopupClosed(EPopupResult aPopupResult) {
        //Server confirmation
        CompleteChallenge();

        ChallengeModule.Instance.ChallengeFlowController.ConsumeQueuedLevelUpRewards();
        ((IChallengeFlowHandler)ChallengeModule.Instance.ChallengeFlowController).OnHandleChallengeEnded();
    }

    public void OnBackButtonClicked()
    {
        // Ignored while a tutorial is running. Otherwise, it blocks tutorials before leaving for
        // the main menu.
        if (FtueModule.Instance.IsTutorialInProgress) return;
        FtueModule.Instance.BlockTutorial = true;
        SlingoScreenManager.Instance.ChangeScreen(EScreens.Game.MainMenuScreen);
    }

    public void OnRetryButtonClicked(GameObject aGameObject)
    {
        // Retries only when ExtendsChallenge returns true. The event records the user's coin
        // balance at the time of the retry.
        if (ChallengeModule.Instance.ChallengeFlowController.ExtendsChallenge()) {
            Dictionary<string, string> swrveCustomEventDictionary = new Dictionary<string, string> {
                { "ringos", MonoSingleton<InventoryModule>.Instance.UserCoins.Quantity.ToString() }
            };
            MonoSingleton<NotificationModule>.Instance.SendSwrveCustomEvent(ESwrveCustomEvent.CHALLENGE_RETRIED, swrveCustomEventDictionary);
            ChallengeModule.Instance.ChallengeFlowController.RetryChallenge();
        }
    }

    public void OnNextButtonClicked(GameObject aGameObject)
    {
        //Disable Retry Button, because we can't do both
        TypedView.m_RetryButton.gameObject.SetActive(false);
        TypedView.m_RetryButtonPrice.gameObject.SetActive(false);

        //Server confirmation
        CompleteChallenge();
    }

    #endregion
     
    #region Server Communication

    /// <summary>
    /// Subscribes before sending the request so the handler is attached whenever the module
    /// answers. The request carries the active challenge's id, ownership flag and score.
    /// </summary>
    public void RetrieveChallengeResult() {
		ChallengeModule.Instance.OnChallengeResultsFetched += OnChallengeResultsFetched;
        AbstractChallenge activeChallenge = ChallengeModule.Instance.ChallengeFlowController.ActiveChallenge;
        ChallengeModule.Instance.GetChallengeResults(activeChallenge.ChallengeId, activeChallenge.IsChallengeCreatedByUser, activeChallenge.UserScore);
    }

	/// <summary>
	/// Detaches first so each request is handled once. On success the view shows the gained XP;
	/// otherwise the error popup leads back to the main menu.
	/// </summary>
	public void OnChallengeResultsFetched(EChallengeErrorCode aCode, int aXPGained, int aRingosWon) {
        ChallengeModule.Instance.OnChallengeResultsFetched -= OnChallengeResultsFetched;
        if (aCode == EChallengeErrorCode.Success) {
			TypedView.UpdateXP(aXPGained);
		} else {
			DisplayErrorPopup();
		}
	}
    
    /// <summary>
    /// Called from the Next button and from the level-up popup close. User-created challenges claim
    /// rewards and received ones confirm completion, and both answer into OnChallengeConfirmed.
    /// </summary>
    public void CompleteChallenge() {
        if (!TypedModel.IsFakeClaimRewards) {
            if (TypedModel.IsChallengeCreatedByUser) {
                ChallengeModule.Instance.OnChallengeRewardsClaimed += OnChallengeConfirmed;
                ChallengeModule.Instance.ClaimChallengeRewards(ChallengeModule.Instance.ChallengeFlowController.ActiveChallenge.ChallengeId);
            } else {
                ChallengeModule.Instance.ChallengeFlowController.OnChallengeConfirmed += OnChallengeConfirmed;
                ChallengeModule.Instance.ChallengeFlowController.ConfirmCompleteChallenge();
            }
        }

        // Hides Next so completion cannot be started again from that button.
        TypedView.m_NextButton.gameObject.SetActive(false);

        // Ad
        AdModule.Instance.AdMob.IncreaseCompleteChallengeCount();
        // The ad placement depends on who created the challenge: sent for the user's own, received
        // otherwise.
        EAdMobRequestType interstitialRequestType = ChallengeModule.Instance.ChallengeFlowController.ActiveChallenge.IsChallengeCreatedByUser ? EAdMobRequestType.ChallengeSent : EAdMobRequestType.ChallengeReceive;
        // Without a ready ad, or in the editor, navigation happens at once; otherwise it waits for
        // the ad to close.
        if (AdModule.Instance.AdMob.IsInterstitialReady(interstitialRequestType) && !Application.isEditor) {
            AdModule.Instance.AdMob.ShowInterstitial(interstitialRequestType);
            AdModule.Instance.AdMob.OnInterstitialClosed += OnInterstitialClosed;
            
        } else {
            SlingoScreenManager.Instance.ChangeScreen(EScreens.Game.MainMenuScreen);
        }
    }

	private void OnInterstitialClosed() {
		AdModule.Instance.AdMob.OnInterstitialClosed -= OnInterstitialClosed;
		SlingoScreenManager.Instance.ChangeScreen(EScreens.Game.MainMenuScreen);
	}

    /// <summary>
    /// Detaches from both sources because CompleteChallenge subscribes to only one of them,
    /// depending on who created the challenge.
    /// </summary>
    protected virtual void OnChallengeConfirmed(EChallengeErrorCode aCode, List<InventoryItem> aRewardsList) {
        ChallengeModule.Instance.ChallengeFlowController.OnChallengeConfirmed -= OnChallengeConfirmed;
        ChallengeModule.Instance.OnChallengeRewardsClaimed -= OnChallengeConfirmed;

        if (aCode == EChallengeErrorCode.Success) {
            int ringosWon = 0;
            // Sums every RINGO reward, so entries of 50 RINGO, one other item and 25 RINGO give
            // 75.
            for (int i = 0; i < aRewardsList.Count; i++) {
                if (aRewardsList[i].ItemTemplateId == EItemTemplateId.RINGO) {
                    ringosWon += aRewardsList[i].Quantity;
                }
            }

            // A tie counts as a win for the event.
            if (TypedModel.UserScore >= TypedModel.OpponentScore)
            {
                Dictionary<string, string> swrveCustomEventDictionary = new Dictionary<string, string> { 
                    { "ringos", ringosWon.ToString() } 
                };
                MonoSingleton<NotificationModule>.Instance.SendSwrveCustomEvent(ESwrveCustomEvent.CHALLENGE_WON, swrveCustomEventDictionary);
            }
            else
            {
                Dictionary<string, string> swrveCustomEventDictionary = new Dictionary<string, string> { 
                    { "ringos", ringosWon.ToString() } 
                };
                MonoSingleton<NotificationModule>.Instance.SendSwrveCustomEvent(ESwrveCustomEvent.CHALLENGE_LOST, swrveCustomEventDictionary);
            }

            // The incomplete-challenge record written in OnModelReady is removed only after the
            // server reports success.
            LocalChallengeData localChallengeData = MonoSingleton<LocalSaveManager>.Instance.ChallengeData;
            localChallengeData.ClearIncompleteChallenge();
            localChallengeData.Save();

            // Power-ups saved as consumed during the match are reported to the inventory only when
            // the list is non-empty.
            List<InventoryItem> consumedPowerUpList = localChallengeData.ConsumedPowerUps.ToInventoryItemList();
            if (consumedPowerUpList.Count > 0) {
                MonoSingleton<InventoryModule>.Instance.OnPowerUpConsumed += OnPowerUpConsumed;
                MonoSingleton<InventoryModule>.Instance.ConsumePowerUp(consumedPowerUpList);
            }

        } else {
            DisplayErrorPopup();
        }
    }

    /// <summary>
    /// Detaches, and clears the saved power-ups only on success, so after a failure they stay in
    /// local storage.
    /// </summary>
    private void OnPowerUpConsumed(EInventoryErrorCode aErrorCode) {
        MonoSingleton<InventoryModule>.Instance.OnPowerUpConsumed -= OnPowerUpConsumed;

        // Clear powerups if service succeeded
        if(aErrorCode == EInventoryErrorCode.Success){
            LocalChallengeData localChallengeData = MonoSingleton<LocalSaveManager>.Instance.ChallengeData;
            localChallengeData.ConsumedPowerUps.Clear();
            localChallengeData.Save();
        }
    }

    /// <summary>
    /// Error popup with an OK button. Closing it always returns to the main menu.
    /// </summary>
    public void DisplayErrorPopup() {
        GenericMessagePopupData errorPopupData = new GenericMessagePopupData();
        errorPopupData.ButtonLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_BTN_OK);
        errorPopupData.MessageLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_LABEL_INTERRUPTMESSAGE7);
        errorPopupData.TitleLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_TITLE_ERROR);
        errorPopupData.PopupClosedCallback = OnErrorPopupClosed;
        PopupManager.Instance.ShowPopup(errorPopupData);
    }
    
    private void OnErrorPopupClosed(EPopupResult aResult) {
        SlingoScreenManager.Instance.ChangeScreen(EScreens.Game.MainMenuScreen);
    }

    #endregion
}
