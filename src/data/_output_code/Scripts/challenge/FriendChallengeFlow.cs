/*
 * Builds a one-on-one friend challenge and reports the outcome to the flow handler inherited from
 * AbstractChallengeFlow. If a preset friend id is given, CreateChallenge builds the challenge at
 * once. Otherwise it shows a friend-selection slide-in, first asking Facebook users for the
 * friends permission, and OnSlideInClosed builds the challenge from the chosen friend. Both
 * creation paths reuse the seed of a saved unstarted challenge against the same opponent, so
 * repeating a challenge before it is played keeps its seed. AcceptChallenge rebuilds a challenge
 * from a server entry, making the other party the opponent.
 */
using BelmeZa;
using UnityEngine;

public class FriendChallengeFlow : AbstractChallengeFlow
{
	private string mSpecificFacebookFriendId;

	// --------------
	// Public Methods
	// --------------
	public FriendChallengeFlow(FriendChallengeFlowData aFriendChallengeFlowData) : base(EChallengeType.Friend)
	{
	    mSpecificFacebookFriendId = aFriendChallengeFlowData.SpecificFacebookFriendId;
	}

	public override void Destroy()
	{
		base.Destroy();
	}

	public override void CreateChallenge()
	{
	    // A null or empty preset id means the user must pick a friend in the slide-in.
	    if (string.IsNullOrEmpty(mSpecificFacebookFriendId))
	    {
		    if (MonoSingleton<FacebookModule>.Instance.IsLoggedAsFacebookUser)
		    {
		        // The handler is subscribed before the request so that a confirmation raised
		        // during AskForPermissions still reaches it; the handler unsubscribes itself.
		        MonoSingleton<FacebookModule>.Instance.OnUserPermissionsConfirmed += OnUserPermissionsConfirmed;
		        MonoSingleton<FacebookModule>.Instance.AskForPermissions(EFacebookPermission.USER_FRIENDS);
		    }
		    else
		    {
		        // Users not logged in with Facebook skip the permission request and go straight to
		        // the slide-in, as if permission had been granted.
		        OnUserPermissionsConfirmed(true);
		    }
	    }
	    else
	    {
	        // This fresh seed is replaced when a saved unstarted challenge against this friend
	        // already exists.
	        int seed = ChallengeModule.Instance.CreateRandomSeed();
	        // Only the friend id is known here, so the other two arguments are passed as empty
	        // strings.
	        FacebookPlayer oponentPlayer = MonoSingleton<FacebookModule>.Instance.CacheFacebookPlayer(mSpecificFacebookFriendId, string.Empty, string.Empty);
            UnstartedChallenge unstartedChallenge = MonoSingleton<LocalSaveManager>.Instance.ChallengeData.GetUnstartedFriendChallenge(oponentPlayer.UniqueId);
	        if (unstartedChallenge != null)
	        {
	            seed = unstartedChallenge.Seed;
	        }
	        else
	        {
	            unstartedChallenge = new UnstartedChallenge();
	            unstartedChallenge.OpponentId = oponentPlayer.UniqueId;
	            unstartedChallenge.Seed = seed;
	            // Saving at once means a later attempt against the same friend finds this entry
	            // and reuses its seed.
	            MonoSingleton<LocalSaveManager>.Instance.ChallengeData.StoreUnstartedFriendChallenge(unstartedChallenge);
                MonoSingleton<LocalSaveManager>.Instance.ChallengeData.Save();
	        }

	        // A newly created challenge always names the local user as its sender.
	        this.mChallenge = new FriendChallenge(MonoSingleton<AuthenticationModule>.Instance.UserDatabaseId, seed);
	        HumanOpponent humanOpponent = new HumanOpponent(oponentPlayer.FullName, oponentPlayer.FacebookUniqueId, oponentPlayer.UniqueId);
	        int oponentLevel = MonoSingleton<InventoryModule>.Instance.GetLevelFromExperience(oponentPlayer.Experience);
	        humanOpponent.SetLevel(oponentLevel);
	        this.mChallenge.AddOpponent(humanOpponent);
	        mChallengeFlowHandler.OnHandleChallengeReady(EChallengeErrorCode.Success);
	    }
	}
    
	public override void AcceptChallenge(ChallengeEntry aChallenge)
	{
	    // If the user did not send the challenge, the sender becomes the opponent and the receiver
	    // score is the user's; otherwise the roles are swapped.
	    if (!aChallenge.IsUserSender(MonoSingleton<AuthenticationModule>.Instance.UserDatabaseId))
	    {
	        string senderOpponentName = UsernameUtil.FormatUsername(aChallenge.SenderFirstName, aChallenge.SenderLastName);
	        AbstractOpponent opponentSender;

	        // A sender id of zero or less is treated as an NPC sender instead of a real player.
	        if (aChallenge.SenderId > 0)
	        {
	            // Is a true facebook player
	            opponentSender = new HumanOpponent(senderOpponentName, aChallenge.SenderFacebookId, aChallenge.SenderId);
	        }
	        else
	        {
	            opponentSender = new NpcOpponent(senderOpponentName, NpcOpponent.NpcOpponentType.CHALLENGE_RECEIVED);
	        }

	        int levelSender = MonoSingleton<InventoryModule>.Instance.GetLevelFromExperience(aChallenge.OpponentExperience);
	        opponentSender.SetLevel(levelSender);

	        // Both branches keep the entry's sender id and seed, so IsChallengeCreatedByUser
	        // reflects who actually sent the challenge.
	        this.mChallenge = new FriendChallenge(aChallenge.SenderId, aChallenge.Seed);
	        this.mChallenge.AddOpponent(opponentSender, aChallenge.SenderScore);
	        // UpdateUserScore clamps negative scores to 0.
	        this.mChallenge.UpdateUserScore(aChallenge.ReceiverScore);
	        this.mChallenge.UpdateChallengeId(aChallenge.ChallengeId);
	    }
	    else
	    {
	        string receiverOpponentName = UsernameUtil.FormatUsername(aChallenge.ReceiverFirstName, aChallenge.ReceiverLastName);
	        AbstractOpponent opponentReceiver;

	        if (aChallenge.ReceiverId > 0)
	        {
	            // Is a true facebook player
	            opponentReceiver = new HumanOpponent(receiverOpponentName, aChallenge.ReceiverFacebookId, aChallenge.ReceiverId);
	            // Only a human receiver gets a level here; an NPC receiver keeps the default level
	            // of 0.
	            int levelReceiver = MonoSingleton<InventoryModule>.Instance.GetLevelFromExperience(aChallenge.OpponentExperience);
	            (((HumanOpponent)opponentReceiver)).SetLevel(levelReceiver);
	        }
	        else
	        {
	            opponentReceiver = new NpcOpponent(receiverOpponentName, NpcOpponent.NpcOpponentType.CHALLENGE_SENT);
	        }

	        this.mChallenge = new FriendChallenge(aChallenge.SenderId, aChallenge.Seed);
	        this.mChallenge.AddOpponent(opponentReceiver, aChallenge.ReceiverScore);
	        this.mChallenge.UpdateUserScore(aChallenge.SenderScore);
	        this.mChallenge.UpdateChallengeId(aChallenge.ChallengeId);
	    }

	    mChallengeFlowHandler.OnHandleChallengeReady(EChallengeErrorCode.Success);
	}

	public override void LaunchChallenge(EScreens.Game aBackContext)
	{
		// Created and accepted challenges both open the match settings screen, with aBackContext
		// as the screen to return to.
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

	// ---------------
	// Private Methods
	// ---------------
	// ---------------------
	// Event Listener Method
	// ---------------------
    private void OnUserPermissionsConfirmed(bool aIsSuccessful)
    {
        // Unsubscribing first makes this handler run only once for each permission request.
        MonoSingleton<FacebookModule>.Instance.OnUserPermissionsConfirmed -= OnUserPermissionsConfirmed;
        
        if(aIsSuccessful)
        {
            MonoSingleton<WaiterManager>.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);
            
            //Start slide in
            FriendSelectionSlideInData lFriendSelectionSlideInData = new FriendSelectionSlideInData();
            // The slide-in reports back through OnSlideInClosed, which finishes the flow.
            lFriendSelectionSlideInData.ScreenClosedCallback = OnSlideInClosed;
            lFriendSelectionSlideInData.TargetLayer = SlingoScreenManager.Instance.GetLayerByName(ELayers.ScreenPopup.ToString());
            
            MonoSingleton<SlideInManager>.Instance.ShowSlideIn(lFriendSelectionSlideInData);
            
        }
        else
        {
            mChallengeFlowHandler.OnHandleChallengeReady(EChallengeErrorCode.PermissionsNotGranted);
        }
    }

	private void OnSlideInClosed(UIScreen aSlideInUIScreen)
	{
	    FriendSelectionSlideInController lFriendSelectionSlideInController = aSlideInUIScreen.GetComponent<FriendSelectionSlideInController>();
		// Closing the slide-in without a selection reports Cancelled instead of building a
		// challenge.
		if(lFriendSelectionSlideInController.IsFriendSelected)
		{
		    int seed = ChallengeModule.Instance.CreateRandomSeed();
		    AbstractPlayer opponentPlayer = lFriendSelectionSlideInController.SelectedFriend;
		    UnstartedChallenge unstartedChallenge = MonoSingleton<LocalSaveManager>.Instance.ChallengeData.GetUnstartedFriendChallenge(opponentPlayer.UniqueId);
		    if (unstartedChallenge != null)
		    {
		        seed = unstartedChallenge.Seed;
		    }
		    else
		    {
		        unstartedChallenge = new UnstartedChallenge();
		        unstartedChallenge.OpponentId = opponentPlayer.UniqueId;
		        unstartedChallenge.Seed = seed;
		        MonoSingleton<LocalSaveManager>.Instance.ChallengeData.StoreUnstartedFriendChallenge(unstartedChallenge);
                MonoSingleton<LocalSaveManager>.Instance.ChallengeData.Save();
		    }

		    this.mChallenge = new FriendChallenge(MonoSingleton<AuthenticationModule>.Instance.UserDatabaseId, seed);
		    // The chosen friend may not be a Facebook player; in that case a null Facebook id
		    // makes the opponent report IsFacebookPlayer as false.
		    HumanOpponent humanOpponent = new HumanOpponent(opponentPlayer.FullName, (opponentPlayer is FacebookPlayer ? ((FacebookPlayer) opponentPlayer).FacebookUniqueId : null), opponentPlayer.UniqueId);
		    int oponentLevel = MonoSingleton<InventoryModule>.Instance.GetLevelFromExperience(opponentPlayer.Experience);
		    humanOpponent.SetLevel(oponentLevel);
		    this.mChallenge.AddOpponent(humanOpponent);
		    mChallengeFlowHandler.OnHandleChallengeReady(EChallengeErrorCode.Success);
		}
		else
		{
		    mChallengeFlowHandler.OnHandleChallengeReady(EChallengeErrorCode.Cancelled);
		}
	}
}
