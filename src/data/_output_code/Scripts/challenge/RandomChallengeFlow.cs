/*
 * Drives a random-opponent challenge. CreateChallenge asks ChallengeModule for an opponent, and
 * OnRandomOpponentFound builds a RandomChallenge with the local user as sender and reports the
 * result to the flow handler. A saved unstarted random challenge fixes both the opponent id
 * requested and the seed, so an interrupted challenge resumes against the same opponent; -1
 * requests any opponent. AcceptChallenge rebuilds a challenge from a server entry. Quitting
 * without cancelling, outside first play, ends the match and at once starts a new random challenge
 * through ChallengeFlowController, launching it from the lobby when it is ready.
 */
using System.Collections.Generic;
using BelmeZa;

public class RandomChallengeFlow : AbstractChallengeFlow
{
	// --------------
	// Public Methods
	// --------------
	private RandomChallengeFlowData mRandomChallengeFlowData;

	public RandomChallengeFlow(RandomChallengeFlowData aRandomChallengeFlowData) : base(EChallengeType.Random)
	{
	    mRandomChallengeFlowData = aRandomChallengeFlowData;
	}
	
	public override void CreateChallenge()
	{
	    // This subscription lasts for one reply only, because OnRandomOpponentFound removes
	    // itself; every fetch needs a new subscription.
	    ChallengeModule.Instance.OnRandomOpponentFound += OnRandomOpponentFound;

	    // A positive SpecificUserId takes priority over any saved challenge and requests that user
	    // directly.
	    if (mRandomChallengeFlowData.SpecificUserId > 0)
	    {
            //This is for admin testing only.  We will call FetchRandomOpponent(-1) normally
	        ChallengeModule.Instance.FetchRandomOpponent(mRandomChallengeFlowData.SpecificUserId);
	        return;
	    }

	    if (MonoSingleton<LocalSaveManager>.Instance.ChallengeData.IsUnstartedRandomChallenge)
	    {
	        // A saved opponent equal to the local user is invalid, so it is cleared and any
	        // opponent is requested instead.
	        if (MonoSingleton<AuthenticationModule>.Instance.UserDatabaseId == MonoSingleton<LocalSaveManager>.Instance.ChallengeData.UnstartedRandomChallenge.OpponentId)
	        {
	            //This should never happen...but just incase it we will try to recover
	            MonoSingleton<LocalSaveManager>.Instance.ChallengeData.UnstartedRandomChallenge = null;
	            // The saved challenge was cleared above, so OnRandomOpponentFound will find none
	            // and generate a new seed.
	            ChallengeModule.Instance.FetchRandomOpponent(-1);
	            return;
	        }

	        long uniqueUserId = MonoSingleton<LocalSaveManager>.Instance.ChallengeData.UnstartedRandomChallenge.OpponentId;
	        // Requesting the saved opponent id makes the resumed challenge face the same player
	        // whose seed was saved.
	        ChallengeModule.Instance.FetchRandomOpponent(uniqueUserId);
	    }
	    else
	    {
	        ChallengeModule.Instance.FetchRandomOpponent(-1);
	    }
	}

    /// <summary>
    /// This subscribes again and requests any opponent; OnRandomOpponentFound calls it to retry
    /// after a failure.
    /// </summary>
    public void FetchRandomOpponent()
    {
        ChallengeModule.Instance.OnRandomOpponentFound += OnRandomOpponentFound;
        ChallengeModule.Instance.FetchRandomOpponent(-1);
    }

	public override void AcceptChallenge(ChallengeEntry aChallenge)
	{
	    if (!aChallenge.IsUserSender(MonoSingleton<AuthenticationModule>.Instance.UserDatabaseId))
	    {
	        string senderOpponentName = UsernameUtil.FormatUsername(aChallenge.SenderFirstName, aChallenge.SenderLastName);
	        AbstractOpponent opponentSender;

	        if (aChallenge.SenderId > 0)
	        {
	            opponentSender = new HumanOpponent(senderOpponentName, aChallenge.SenderFacebookId, aChallenge.SenderId);
	        }
	        else
	        {
	            opponentSender = new NpcOpponent(senderOpponentName, NpcOpponent.NpcOpponentType.CHALLENGE_RECEIVED);
	        }

	        // In both branches the opponent's level is taken from OpponentExperience.
	        int levelSender = MonoSingleton<InventoryModule>.Instance.GetLevelFromExperience(aChallenge.OpponentExperience);
	        opponentSender.SetLevel(levelSender);

	        // The entry's sender id and seed are kept, so the local user counts as creator only
	        // when they actually sent the challenge.
	        this.mChallenge = new RandomChallenge(aChallenge.SenderId, aChallenge.Seed);
	        this.mChallenge.AddOpponent(opponentSender, aChallenge.SenderScore);
	        this.mChallenge.UpdateUserScore(aChallenge.ReceiverScore);
	        this.mChallenge.UpdateChallengeId(aChallenge.ChallengeId);
	    }
	    else
	    {
	        string receiverOpponentName = UsernameUtil.FormatUsername(aChallenge.ReceiverFirstName, aChallenge.ReceiverLastName);
	        AbstractOpponent opponentReceiver;

	        if (aChallenge.ReceiverId > 0)
	        {
	            opponentReceiver = new HumanOpponent(receiverOpponentName, aChallenge.ReceiverFacebookId, aChallenge.ReceiverId);
	        }
	        else
	        {
	            opponentReceiver = new NpcOpponent(receiverOpponentName, NpcOpponent.NpcOpponentType.CHALLENGE_SENT);
	        }

	        int levelReceiver = MonoSingleton<InventoryModule>.Instance.GetLevelFromExperience(aChallenge.OpponentExperience);
	        opponentReceiver.SetLevel(levelReceiver);

	        this.mChallenge = new RandomChallenge(aChallenge.SenderId, aChallenge.Seed);
	        this.mChallenge.AddOpponent(opponentReceiver, aChallenge.ReceiverScore);
	        this.mChallenge.UpdateUserScore(aChallenge.SenderScore);
	        this.mChallenge.UpdateChallengeId(aChallenge.ChallengeId);
	    }

	    mChallengeFlowHandler.OnHandleChallengeReady(EChallengeErrorCode.Success);
	}

	public override void LaunchChallenge(EScreens.Game aBackContext)
	{
		SlingoScreenManager.Instance.ChangeScreen(EScreens.Game.MatchSettingsScreen, aBackContext);
	}

	public override void EndChallenge()
	{
		EndGame();
	}

	public override void RetryChallenge()
	{
		SendRetryRequest();
	}

	protected override void QuitChallenge(bool cancelled)
	{
	    // In first play, or after an explicit cancel, the base quit is used; otherwise the user
	    // goes straight into another random challenge.
	    if (MonoSingleton<ProfileModule>.Instance.UserProfile.IsInFirstPlay || cancelled)
	    {
	        base.QuitChallenge(cancelled);
	    }
	    else
	    {
            //Need to clear this before contacting the server
            MatchLauncher.EndMatch();

            // The challenge pending cancellation is cleared before the new challenge is requested
            // from the server.
            MonoSingleton<LocalSaveManager>.Instance.ChallengeData.ClearChallengeToCancel();
            // The event sends the user's current coin quantity as a string under the key "ringos".
            Dictionary<string, string> @params = new Dictionary<string, string>{{ "ringos", MonoSingleton<InventoryModule>.Instance.UserCoins.Quantity.ToString() }};
	        MonoSingleton<NotificationModule>.Instance.SendSwrveCustomEvent(ESwrveCustomEvent.RANDOM_CHALLENGE_SELECTED, @params);
            //Cancel existing Random challenge
            MonoSingleton<WaiterManager>.Instance.DisplayWaiter(EScreens.Waiter.BasicWaiter);
            // Subscribing before CreateRandomChallenge means OnChallengeReady receives the result
            // of this request.
            ChallengeModule.Instance.ChallengeFlowController.OnChallengeReady += OnChallengeReady;
            ChallengeModule.Instance.ChallengeFlowController.CreateRandomChallenge();
        }
	}

    // ---------------
    // Private Methods
    // ---------------
    protected override void CloseChallenge()
    {
        mChallengeFlowHandler.OnHandleChallengeEnded();
        // The end is reported first, then QuitChallenge(false) runs, which starts the next random
        // challenge unless the user is in first play.
        QuitChallenge(false);
    }

	// ---------------------
	// Event Listener Method
	// ---------------------
	private void OnRandomOpponentFound(EChallengeErrorCode aErrorCode, IOpponent aRandomOpponent)
	{
	    // Unsubscribing first means a later fetch must subscribe again, as CreateChallenge and
	    // FetchRandomOpponent do.
	    ChallengeModule.Instance.OnRandomOpponentFound -= OnRandomOpponentFound;

	    if(aErrorCode == EChallengeErrorCode.Success)
	    {
	        int seed;
	        // A saved unstarted challenge supplies the seed, so a resumed challenge replays the
	        // same seed against the same opponent.
	        if(MonoSingleton<LocalSaveManager>.Instance.ChallengeData.IsUnstartedRandomChallenge)
	        {
	            seed = MonoSingleton<LocalSaveManager>.Instance.ChallengeData.UnstartedRandomChallenge.Seed;
	        }
	        else
	        {
	            seed = ChallengeModule.Instance.CreateRandomSeed();

	            UnstartedChallenge unstartedChallenge = new UnstartedChallenge();
	            unstartedChallenge.OpponentId = aRandomOpponent.UniqueUserId;
	            unstartedChallenge.Seed = seed;
                // The new opponent and seed are saved at once, so if this challenge is
                // interrupted, CreateChallenge later requests the same opponent again.
                MonoSingleton<LocalSaveManager>.Instance.ChallengeData.UnstartedRandomChallenge = unstartedChallenge;
                MonoSingleton<LocalSaveManager>.Instance.ChallengeData.Save();
	        }

	        this.mChallenge = new RandomChallenge(MonoSingleton<AuthenticationModule>.Instance.UserDatabaseId, seed);
	        this.mChallenge.AddOpponent(aRandomOpponent);
	        mChallengeFlowHandler.OnHandleChallengeReady(aErrorCode);
	    }
        else if (MonoSingleton<LocalSaveManager>.Instance.ChallengeData.IsUnstartedRandomChallenge)
        {
            //Something is wrong - try again to get a random challenge with no uniqueid set
            MonoSingleton<LocalSaveManager>.Instance.ChallengeData.UnstartedRandomChallenge = null;
            // A failed fetch while a saved challenge exists clears that challenge and retries with
            // any opponent, not the stored one.
            FetchRandomOpponent();
        }
	    else
	    {
	        // A failure with no saved challenge is passed to the handler unchanged.
	        mChallengeFlowHandler.OnHandleChallengeReady(aErrorCode);
	    }
	}

    private void OnChallengeReady(EChallengeErrorCode aErrorCode)
    {
        // The handler removes itself and hides the waiter shown in QuitChallenge before handling
        // the result.
        ChallengeModule.Instance.ChallengeFlowController.OnChallengeReady -= OnChallengeReady;
        MonoSingleton<WaiterManager>.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);
        if (aErrorCode == EChallengeErrorCode.Success)
        {
            ChallengeModule.Instance.ChallengeFlowController.LaunchChallenge(EScreens.Game.LobbyScreen);
        }
        else if (aErrorCode != EChallengeErrorCode.Cancelled)
        {
            // A Cancelled result closes silently; every other failure shows the generic error
            // popup.
            MonoSingleton<PopupManager>.Instance.DisplayGenericError();
        }
    }
}
