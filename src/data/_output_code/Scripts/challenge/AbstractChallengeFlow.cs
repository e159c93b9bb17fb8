/*
 * Runs one challenge from send or completion to exit. Concrete subclasses create, accept, launch,
 * end and retry the challenge. This base holds the shared server steps: send, complete, cancel,
 * forfeit, extend and buy a retry. Each step shows the basic waiter, subscribes a one-shot handler
 * to a module event, and fires the request. The handler then unsubscribes, hides the waiter and
 * branches on the error code, with most failures showing an error popup that leads back to the
 * lobby. Normal endings go through CloseChallenge, which tells the handler set in
 * ChallengeFlowHandler so its owner can destroy this flow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using allalor.common.patterns;
using com.garrarel.snowstorm.template;
using com.garrarel.slingo.templates;
using UnityEngine;

/// <summary>
/// Base for flows that ChallengeFlowController builds by reflection and owns. Destroy releases the
/// held challenge, and the flow must not be driven after that call.
/// </summary>
public abstract class AbstractChallengeFlow : IDestroyable
{
    #region Factory Methods

    /// <summary>
    /// Builds a new outgoing challenge; ChallengeFlowController calls it right after constructing
    /// the flow.
    /// </summary>
    public abstract void CreateChallenge();

    /// <summary>
    /// Receives the server entry of an existing challenge that ChallengeFlowController looked up by
    /// id.
    /// </summary>
    public abstract void AcceptChallenge(ChallengeEntry aChallenge);

    public abstract void LaunchChallenge(EScreens.Game aBackContext);

    public abstract void EndChallenge();

    /// <summary>
    /// ChallengeFlowController sets its IsRetried flag just before forwarding here.
    /// </summary>
    public abstract void RetryChallenge();

    #endregion Factory Methods

    #region Members

    /// <summary>
    /// ChallengeFlowController creates concrete flows with Activator and one flow-data argument.
    /// Each subclass therefore needs a public constructor taking that data and passing its
    /// challenge type here. The general config is read once so CompleteGameDelay can use its
    /// timeUpDisplaySecond.
    /// </summary>
    public AbstractChallengeFlow(EChallengeType aChallengeType)
    {
        mChallengeType = aChallengeType;
        mGameConfig = Singleton<TemplateManager>.Instance.GetFirstTemplate<GameGeneralConfig>();
    }
    /// <summary>
    /// Set by the controller right after construction and nulled by Destroy. CloseChallenge and
    /// OnLevelRewardsPopupClosed dereference it, so neither may run after Destroy.
    /// </summary>
    protected IChallengeFlowHandler mChallengeFlowHandler;

    protected EChallengeType mChallengeType;
    /// <summary>
    /// Owned by this flow and never assigned in this base. Destroy destroys it and clears the
    /// field.
    /// </summary>
    protected AbstractChallenge mChallenge;
    protected GameGeneralConfig mGameConfig;

    #endregion Members

    #region Properties

    /// <summary>
    /// Raised only when completion succeeds, carrying the server's reward list.
    /// ChallengeFlowController subscribes just before ConfirmCompleteChallenge and unsubscribes on
    /// the first raise.
    /// </summary>
    public event Action<EChallengeErrorCode, List<InventoryItem>> OnChallengeConfirmed;

    /// <summary>
    /// Drops the handler first so no further end notification can reach the owner, then destroys
    /// and clears the challenge if one exists.
    /// </summary>
    public virtual void Destroy()
    {
        mChallengeFlowHandler = null;

        if (mChallenge != null)
        {
            mChallenge.Destroy();
            mChallenge = null;
        }
    }

    public IChallengeFlowHandler ChallengeFlowHandler
    {
        #region Setter

        set { mChallengeFlowHandler = value; }

        #endregion Setter
    }


    public EChallengeType ChallengeType
    {
        #region Getter

        get { return mChallengeType; }

        #endregion Getter
    }

    public AbstractChallenge Challenge
    {
        #region Getter

        get { return mChallenge; }

        #endregion Getter
    }
    #endregion Properties

    #region Private Methods

    /// <summary>
    /// Stores the final GameScoreController score in the challenge before leaving. The delay runs
    /// as a coroutine on AppManager because this plain class cannot start coroutines itself.
    /// </summary>
    protected virtual void EndGame()
    {
        mChallenge.UpdateUserScore(AbstractSingleton<GameScoreController>.Instance.GameScore);
        AppManager.Instance.StartCoroutine(CompleteGameDelay());
    }

    /// <summary>
    /// Waits timeUpDisplaySecond seconds, cast to float (for example 3 becomes 3.0f), before
    /// switching to a results screen.
    /// </summary>
    private IEnumerator CompleteGameDelay()
    {
        yield return new WaitForSeconds((float) mGameConfig.timeUpDisplaySecond);

        LeaveMatchScreen();
    }
    #endregion Private Methods

    #region Handlers

    public virtual void ConfirmSendChallenge()
    {
        // The waiter stays up until OnChallengeSent hides it.
        WaiterManager.Instance.DisplayWaiter(EScreens.Waiter.BasicWaiter);

        // Subscribing before SendChallenge ensures a reply raised during the call is still caught.
        ChallengeModule.Instance.OnChallengeSent += OnChallengeSent;
        ChallengeModule.Instance.SendChallenge(mChallenge);
    }

    /// <summary>
    /// On success, clears and saves the local unsent challenge. If no power-ups were consumed
    /// locally, it counts the send and either shows an interstitial or closes at once. If power-ups
    /// were consumed, it first reports them through InventoryModule, and OnPowerUpConsumed closes
    /// afterwards.
    /// </summary>
    protected virtual void OnChallengeSent(EChallengeErrorCode aErrorCode)
    {
        ChallengeModule.Instance.OnChallengeSent -= OnChallengeSent;
        WaiterManager.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);

        if (aErrorCode == EChallengeErrorCode.Success)
        {
            LocalChallengeData locChallengeData = LocalSaveManager.Instance.ChallengeData;
            locChallengeData.ClearUnsentChallenge();
            locChallengeData.Save();

            var inventoryItemList = locChallengeData.ConsumedPowerUps.ToInventoryItemList();

            if (inventoryItemList.Count == 0)
            {
                // The send count is also increased in OnPowerUpConsumed, so a successful send is
                // counted once on either path.
                AdModule.Instance.AdMob.IncreaseSendChallengeCount();

                if (AdModule.Instance.AdMob.IsInterstitialReady(EAdMobRequestType.ChallengeSent))
                {
                    // Closing waits for OnInterstitialClosed, so the screen change to the lobby
                    // happens only after the ad is dismissed.
                    AdModule.Instance.AdMob.ShowInterstitial(EAdMobRequestType.ChallengeSent);
                    AdModule.Instance.AdMob.OnInterstitialClosed += OnInterstitialClosed;
                }
                else
                {
                    CloseChallenge();
                }
            }
            else
            {
                InventoryModule.Instance.OnPowerUpConsumed += OnPowerUpConsumed;
                InventoryModule.Instance.ConsumePowerUp(inventoryItemList);
            }
        }
        else
        {
            // A failed send shows a generic error popup whose close handler returns to the lobby
            // without ending the match or notifying the handler.
            GenericMessagePopupData popupData = new GenericMessagePopupData();
            popupData.ButtonLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_BTN_OK);
            popupData.MessageLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_LABEL_INTERRUPTMESSAGE1);
            popupData.TitleLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_TITLE_ERROR);
            popupData.PopupClosedCallback = OnErrorPopupClosed;

            PopupManager.Instance.ShowPopup(popupData);
        }
    }

    /// <summary>
    /// Clears and saves the local consumed list only when consumption succeeds, so after a failure
    /// the entries stay stored. The challenge closes regardless of the result.
    /// </summary>
    private void OnPowerUpConsumed(EInventoryErrorCode aErrorCode)
    {
        InventoryModule.Instance.OnPowerUpConsumed -= OnPowerUpConsumed;

        if (aErrorCode == EInventoryErrorCode.Success)
        {
            LocalChallengeData locChallengeData = LocalSaveManager.Instance.ChallengeData;
            locChallengeData.ConsumedPowerUps.Clear();
            locChallengeData.Save();
        }

        AdModule.Instance.AdMob.IncreaseSendChallengeCount();
        CloseChallenge();
    }

    /// <summary>
    /// Every error popup in this class uses this callback, so any result leads to the lobby.
    /// </summary>
    private void OnErrorPopupClosed(EPopupResult result)
    {
        SlingoScreenManager.Instance.ChangeScreen(EScreens.Game.LobbyScreen);
    }

    /// <summary>
    /// Compares the stored timeout with server time. For example, a timeout one minute in the past
    /// gives a diff of -60000 ms, which shows the expired popup and makes no server call.
    /// </summary>
    public void ConfirmCompleteChallenge()
    {
        ChallengeEntry challengeEntry = ChallengeModule.Instance.GetChallengeById(mChallenge.ChallengeId);
        TimeSpan diff = challengeEntry.TimeoutDate - TimeModule.Instance.ServerTime;

        if (diff.TotalMilliseconds < 0)
        {
            DisplayChallengeExpiredPopup();
        }
        else
        {
            WaiterManager.Instance.DisplayWaiter(EScreens.Waiter.BasicWaiter);

            ChallengeModule.Instance.OnChallengeComplete += OnChallengeComplete;
            ChallengeModule.Instance.CompleteChallenge(mChallenge);
        }
    }

    /// <summary>
    /// Success does not close the flow; it only forwards the rewards through OnChallengeConfirmed,
    /// and the listener decides what comes next.
    /// </summary>
    protected virtual void OnChallengeComplete(EChallengeErrorCode aErrorCode, List<InventoryItem> aRewardsList)
    {
        WaiterManager.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);
        ChallengeModule.Instance.OnChallengeComplete -= OnChallengeComplete;

        if (aErrorCode == EChallengeErrorCode.Success)
        {
            RaiseChallengeConfirmed(aErrorCode, aRewardsList);
        }
        else
        {
            GenericMessagePopupData popupData = new GenericMessagePopupData();
            popupData.ButtonLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_BTN_OK);
            popupData.MessageLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_LABEL_INTERRUPTMESSAGE1);
            popupData.TitleLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_TITLE_ERROR);
            popupData.PopupClosedCallback = OnErrorPopupClosed;

            PopupManager.Instance.ShowPopup(popupData);
        }
    }

    private void RaiseChallengeConfirmed(EChallengeErrorCode code, List<InventoryItem> aRewardList)
    {
        if (OnChallengeConfirmed != null)
        {
            OnChallengeConfirmed(code, aRewardList);
        }
    }

    /// <summary>
    /// Clears the controller's queued level-up rewards before notifying the end, since the
    /// handler's end notification destroys this flow.
    /// </summary>
    protected virtual void OnLevelRewardsPopupClosed(EPopupResult aPopupResult)
    {
        ChallengeModule.Instance.ChallengeFlowController.ConsumeQueuedLevelUpRewards();
        
        mChallengeFlowHandler.OnHandleChallengeEnded();
    }

    /// <summary>
    /// Quits to the lobby, then notifies the handler, which in ChallengeFlowController destroys
    /// this flow. After this call the handler and challenge fields are null.
    /// </summary>
    protected virtual void CloseChallenge()
    {
        QuitChallenge(false);
        mChallengeFlowHandler.OnHandleChallengeEnded();
    }

    /// <summary>
    /// Reads the retry cost from RetryConfiguration. With enough coins, it buys the retry and
    /// passes the current user score. Otherwise it opens the currency shop flagged as a lack of
    /// funds, and the purchase is retried from OnShopCurrencyPopupClosed.
    /// </summary>
    protected void SendRetryRequest()
    {
        int cost = Singleton<TemplateManager>.Instance.GetFirstTemplate<RetryConfiguration>().cost;

        if (InventoryModule.Instance.UserCoins.IsEnoughFund(cost) == true)
        {
            WaiterManager.Instance.DisplayWaiter(EScreens.Waiter.BasicWaiter);

            PurchaseModule.Instance.OnPurchaseComplete += OnMatchRetryPurchased;
            PurchaseModule.Instance.PurchaseMatchRetry(mChallenge.UserScore);
        }
        else
        {
            ShopCurrencyPopupData shopCurrencyPopupData = new ShopCurrencyPopupData();
            shopCurrencyPopupData.IsFromLackOfFunds = true;
            shopCurrencyPopupData.PopupClosedCallback = OnShopCurrencyPopupClosed;
            ShopCurrencyUtil.OpenCurrencyShop(shopCurrencyPopupData);
        }
    }

    /// <summary>
    /// Checks the balance again only when the shop closes with Okay. If the coins still fall short,
    /// nothing happens and the current screen stays.
    /// </summary>
    private void OnShopCurrencyPopupClosed(EPopupResult aPopupResult)
    {
        if (aPopupResult == EPopupResult.Okay)
        {
            int cost = Singleton<TemplateManager>.Instance.GetFirstTemplate<RetryConfiguration>().cost;

            if (InventoryModule.Instance.UserCoins.IsEnoughFund(cost) == true)
            {
                WaiterManager.Instance.DisplayWaiter(EScreens.Waiter.BasicWaiter);

                PurchaseModule.Instance.OnPurchaseComplete += OnMatchRetryPurchased;
                PurchaseModule.Instance.PurchaseMatchRetry(mChallenge.UserScore);
            }
        }
    }

    /// <summary>
    /// On success, reduces coins by the configured cost, marks the match as a retry, clears the
    /// saved incomplete challenge, logs the spend and opens match settings.
    /// </summary>
    private void OnMatchRetryPurchased(EPurchaseErrorCode aErrorCode)
    {
        PurchaseModule.Instance.OnPurchaseComplete -= OnMatchRetryPurchased;
        WaiterManager.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);

        if (aErrorCode == EPurchaseErrorCode.Success)
        {
            var retryConfiguration = Singleton<TemplateManager>.Instance.GetFirstTemplate<RetryConfiguration>();
            int cost = retryConfiguration.cost;

            InventoryModule.Instance.ReduceCurrency(ECurrencyType.Coins, cost);
            AudioManager.Instance.PlaySound(ESoundId.ClickGo, 1f, 0f, 0f);

            // LogRoundEndEvent reads this flag and reports "1" for later round ends.
            MatchLauncher.IsFromRetry = true;

            LocalChallengeData lcd = LocalSaveManager.Instance.ChallengeData;
            lcd.ClearIncompleteChallenge();
            lcd.Save();

            AdModule.Instance.PellaNoBI.LogSpentRingos(EGHBIString.CurrencySpentRetry, EGHBIString.CurrencyRingos, cost, EGHBIString.LocationResultsScreen, EGHBIString.CurrencySpentRetry);

            SlingoScreenManager.Instance.ChangeScreen(EScreens.Game.MatchSettingsScreen);
        }
        else
        {
            GenericMessagePopupData popupData = new GenericMessagePopupData();
            popupData.ButtonLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_BTN_OK);
            popupData.MessageLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_LABEL_INTERRUPTMESSAGE1);
            popupData.TitleLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_TITLE_ERROR);
            popupData.PopupClosedCallback = OnErrorPopupClosed;

            PopupManager.Instance.ShowPopup(popupData);
        }
    }

    /// <summary>
    /// Closing this popup runs CloseChallenge, which ends the match and releases this flow.
    /// </summary>
    protected virtual void DisplayChallengeExpiredPopup()
    {
        GenericMessagePopupData popupData = new GenericMessagePopupData();
        popupData.TitleLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_TITLE_EXPIREDCHALLENGE);
        popupData.MessageLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_LABEL_EXPIREDCHALLENGE);
        popupData.ButtonLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_BTN_OK);
        popupData.PopupClosedCallback = OnChallengeExpiredPopupClosed;

        PopupManager.Instance.ShowPopup(popupData);
    }

    void OnChallengeExpiredPopupClosed(EPopupResult aPopupResult)
    {
        CloseChallenge();
    }

    /// <summary>
    /// The creator goes to the send screen. Otherwise the user score is compared with the
    /// opponent's, and a tie counts as a win: opponent 500 and user 500 logs ExitTypeWin.
    /// </summary>
    protected virtual void LeaveMatchScreen()
    {
        if (mChallenge.IsChallengeCreatedByUser == true)
        {
            LogRoundEndEvent(EGHBIString.ExitTypeSent);
            SlingoScreenManager.Instance.ChangeScreen(EScreens.Game.MatchResultSendScreen);
        }
        else
        {
            // The opponent comes from the challenge viewed as a OneVsOneChallenge.
            var opponent = (mChallenge as OneVsOneChallenge).Opponent;
            var opponentScore = mChallenge.GetOpponentScore(opponent);

            if (opponentScore <= mChallenge.UserScore)
            {
                LogRoundEndEvent(EGHBIString.ExitTypeWin);
            }
            else
            {
                LogRoundEndEvent(EGHBIString.ExitTypeLose);
            }
            SlingoScreenManager.Instance.ChangeScreen(EScreens.Game.MatchResultScreen);
        }
    }

    /// <summary>
    /// Ends the match in MatchLauncher, clears the locally saved challenge-to-cancel and returns to
    /// the lobby.
    /// </summary>
    protected virtual void QuitChallenge(bool cancelled)
    {
        MatchLauncher.EndMatch();

        LocalSaveManager.Instance.ChallengeData.ClearChallengeToCancel();
        SlingoScreenManager.Instance.ChangeScreen(EScreens.Game.LobbyScreen);
    }

    public virtual void CancelChallengeWithPermission()
    {
        ConfirmationPopupData confirmationData = new ConfirmationPopupData();
        confirmationData.ButtonCancelLocalizationId = EGeneralStringId.GetLocalizationId(EGeneralStringId.GENERAL_CANCEL);
        confirmationData.ButtonOkayLocalizationId = EGeneralStringId.GetLocalizationId(EGeneralStringId.GENERAL_OKAY);
        confirmationData.MessageLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_LABEL_CANCELCHALLENGE);
        confirmationData.TitleLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_TITLE_CANCELCHALLENGE);
        confirmationData.PopupClosedCallback = OnCancelChallengeConfirmationPopupClosed;

        PopupManager.Instance.ShowPopup(confirmationData);
    }

    /// <summary>
    /// Only Okay proceeds. ExitType and MatchLength go into StatsTracker before logging because
    /// LogRoundEndEvent builds its extension data from StatsTracker.
    /// </summary>
    private void OnCancelChallengeConfirmationPopupClosed(EPopupResult aPopupResult)
    {
        if (aPopupResult == EPopupResult.Okay)
        {
            MatchLauncher.StatsTracker.ExitType = EGHBIString.ExitTypeCancel;
            MatchLauncher.StatsTracker.MatchLength = GameTimerController.Instance.ElapsedMatchDuration;
            LogRoundEndEvent(EGHBIString.ExitTypeCancel);

            WaiterManager.Instance.DisplayWaiter(EScreens.Waiter.BasicWaiter);
            ChallengeModule.Instance.OnChallengeCanceled += OnChallengeCanceled;
            ChallengeModule.Instance.CancelChallenge();
        }
    }

    /// <summary>
    /// On failure only the screen changes; MatchLauncher.EndMatch and the local cleanup in
    /// QuitChallenge are skipped.
    /// </summary>
    private void OnChallengeCanceled(EChallengeErrorCode aErrorCode)
    {
        WaiterManager.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);
        ChallengeModule.Instance.OnChallengeCanceled -= OnChallengeCanceled;

        if (aErrorCode != EChallengeErrorCode.Success)
        {
            SlingoScreenManager.Instance.ChangeScreen(EScreens.Game.LobbyScreen);
            return;
        }

        QuitChallenge(true);
    }

    public virtual void ForfeitChallengeWithPermission()
    {
        ConfirmationPopupData confirmationData = new ConfirmationPopupData();
        confirmationData.ButtonCancelLocalizationId = EGeneralStringId.GetLocalizationId(EGeneralStringId.GENERAL_CANCEL);
        confirmationData.ButtonOkayLocalizationId = EGeneralStringId.GetLocalizationId(EGeneralStringId.GENERAL_OKAY);
        confirmationData.MessageLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_LABEL_FORFEITTEXT);
        confirmationData.TitleLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_TITLE_FORFEIT);
        confirmationData.PopupClosedCallback = OnForfeitChallengeConfirmationPopupClosed;

        PopupManager.Instance.ShowPopup(confirmationData);
    }

    /// <summary>
    /// Mirrors the cancel confirmation, but also marks the challenge as forfeited locally before
    /// the server request.
    /// </summary>
    private void OnForfeitChallengeConfirmationPopupClosed(EPopupResult aPopupResult)
    {
        if (aPopupResult == EPopupResult.Okay)
        {
            MatchLauncher.StatsTracker.ExitType = EGHBIString.ExitTypeForfeit;
            MatchLauncher.StatsTracker.MatchLength = GameTimerController.Instance.ElapsedMatchDuration;
            LogRoundEndEvent(EGHBIString.ExitTypeForfeit);

            mChallenge.Forfeit();
            WaiterManager.Instance.DisplayWaiter(EScreens.Waiter.BasicWaiter);
            ChallengeModule.Instance.OnChallengeForfeited += OnChallengeForfeited;
            ChallengeModule.Instance.ForfeitChallenge(mChallenge);
        }
    }

    protected virtual void OnChallengeForfeited(EChallengeErrorCode aErrorCode)
    {
        WaiterManager.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);
        ChallengeModule.Instance.OnChallengeForfeited -= OnChallengeForfeited;

        if (aErrorCode != EChallengeErrorCode.Success)
        {
            SlingoScreenManager.Instance.ChangeScreen(EScreens.Game.LobbyScreen);
            return;
        }

        QuitChallenge(false);
    }

    /// <summary>
    /// Returns false only when the timeout has passed, after showing the expired popup. Otherwise
    /// it returns true and, within ten minutes of timeout, starts an asynchronous extension. For
    /// example, 7 minutes left sends the request, 25 minutes left does nothing, and an unknown
    /// entry or null date also returns true.
    /// </summary>
    public bool ExtendsChallenge()
    {
        var challengeEntry = ChallengeModule.Instance.GetChallengeById(mChallenge.ChallengeId);
        if (challengeEntry != null && challengeEntry.TimeoutDate.IsNullDate() == false)
        {
            TimeSpan diff = challengeEntry.TimeoutDate - TimeModule.Instance.ServerTime;
            TimeSpan limit = new TimeSpan(0, 10, 0);
            if (diff.TotalMilliseconds < 0)
            {
                DisplayChallengeExpiredPopup();
                return false;
            }
            if (diff <= limit)
            {
                ChallengeModule.Instance.OnChallengeExtended += OnChallengeExtended;
                ChallengeModule.Instance.ExtendsChallenge(mChallenge);
            }
        }
        return true;
    }

    /// <summary>
    /// A failed extension only shows the generic error and leaves the flow running; success does
    /// nothing further.
    /// </summary>
    public void OnChallengeExtended(EChallengeErrorCode aErrorCode)
    {
        ChallengeModule.Instance.OnChallengeExtended -= OnChallengeExtended;
        if (aErrorCode != EChallengeErrorCode.Success)
        {
            PopupManager.Instance.DisplayGenericError();
        }
    }

    #endregion Handlers

    /// <summary>
    /// match_id and opponent_score are added only for a positive ChallengeId. The event's own match
    /// id argument comes from MatchLauncher, not from the challenge.
    /// </summary>
    private void LogRoundEndEvent(string aMatchResult)
    {
        string matchId = MatchLauncher.CurrentMatchId.ToString();
        string isRetry = MatchLauncher.IsFromRetry ? "1" : "0";

        Dictionary<string, object> extendedData = MatchLauncher.StatsTracker.ToPellaNoBIExtensionData();

        if (mChallenge.ChallengeId > 0)
        {
            extendedData.Add("match_id", mChallenge.ChallengeId);

            var opponent = (mChallenge as OneVsOneChallenge).Opponent;
            var opponentScore = mChallenge.GetOpponentScore(opponent);

            extendedData.Add("opponent_score", opponentScore);
        }

        AdModule.Instance.PellaNoBI.LogEvent(EGHBIEvent.RoundEnd, matchId, aMatchResult, isRetry, extendedData);
    }

    /// <summary>
    /// Unsubscribes before closing so a later interstitial cannot close a flow that no longer
    /// exists.
    /// </summary>
    private void OnInterstitialClosed()
    {
        AdModule.Instance.AdMob.OnInterstitialClosed -= OnInterstitialClosed;
        CloseChallenge();
    }
}
