/*
 * Keeps the signed-in user's challenge list and wraps every challenge call to the server,
 * reporting each outcome through a matching event that carries an EChallengeErrorCode. Each public
 * call builds a request and passes it to ServerComManager along with a private callback. The
 * callback first checks IsSuccess and then StatusCode, updates the local entries, inventory and
 * level-up queue, and finally raises the event. mChallengeEntryList is filled only by
 * FetchUserChallenges, so the id-based calls find no local entry until a fetch has succeeded.
 * mProcessedChallengeEntry carries the targeted entry from a request method to its callback.
 */
using System;
using System.Collections.Generic;

using BelmeZa;



/// <summary>
/// The module is exposed through the static Instance property typed as IChallengeModule, so callers
/// reach these members through that interface.
/// </summary>
public class ChallengeModule : AbstractModule<ChallengeModule>, IChallengeModule
{
	/// <summary>
	/// Stays null until HandleModuleReady runs.
	/// </summary>
	private static IChallengeModule mInstance;
	
	/// <summary>
	/// Holds the list adopted from the last successful fetch. It is null before the first fetch and
	/// after sign-out. Callbacks edit its entries in place and remove deleted ones.
	/// </summary>
	private List<ChallengeEntry> mChallengeEntryList;
	/// <summary>
	/// Set by an id-based request method before the request goes out and read by that request's
	/// callback. There is only one slot, so a second call made before the first response arrives
	/// replaces it. May be null when the id was not found in the list.
	/// </summary>
	private ChallengeEntry mProcessedChallengeEntry;
	
	/// <summary>
	/// Built in HandleModuleReady. It receives queued level-up rewards from the complete and claim
	/// callbacks, and it is told about sign-out.
	/// </summary>
	private ChallengeFlowController mChallengeFlowController;
	
	/// <summary>
	/// For every event below, each path through the public call that raises it ends in exactly one
	/// raise, whether the request never goes out, fails in transport or returns a status.
	/// </summary>
	public event Action<EChallengeErrorCode> OnUserChallengesFetched;
	public event Action<EChallengeErrorCode> OnChallengeSent;
	/// <summary>
	/// The list is the response ItemList after RINGO items have been removed, or null when the call
	/// fails.
	/// </summary>
	public event Action<EChallengeErrorCode, List<InventoryItem> > OnChallengeComplete;
	/// <summary>
	/// The two ints are GainedXP and RingosWon. They are -1 when no request was sent or transport
	/// failed.
	/// </summary>
	public event Action<EChallengeErrorCode, int, int> OnChallengeResultsFetched;
	public event Action<EChallengeErrorCode, List<InventoryItem> > OnChallengeRewardsClaimed;
	
	/// <summary>
	/// The opponent is a NpcOpponent when the user has sent no matches and a HumanOpponent built
	/// from the server reply otherwise. It is null on failure.
	/// </summary>
	public event Action<EChallengeErrorCode, IOpponent> OnRandomOpponentFound;
	
	public event Action<EChallengeErrorCode> OnChallengeForfeited;
	public event Action<EChallengeErrorCode> OnChallengeExtended;
	/// <summary>
	/// On success the entry has already been removed from the list when this fires.
	/// </summary>
	public event Action<EChallengeErrorCode, ChallengeEntry> OnChallengeDeleted;
	
	public event Action<EChallengeErrorCode> OnChallengeCanceled;
	
	/// <summary>
	/// All four purchase calls share this event, so a listener cannot tell from the event alone
	/// which purchase answered.
	/// </summary>
	public event Action<EChallengeErrorCode> OnChallengePurchase;

	
	/// <summary>
	/// Returns null until the module has become ready.
	/// </summary>
	public static IChallengeModule Instance {
		get { return mInstance; }
	}
	
	
	public ChallengeModule()
		: base()
	{
	}
	
	
	/// <summary>
	/// Publishes the instance and creates the flow controller that later callbacks and
	/// HandleUserSignedOut rely on.
	/// </summary>
	protected override void HandleModuleReady()
	{
		mInstance = this;
		mChallengeFlowController = new ChallengeFlowController();
	}
	
	protected override void HandleTemplateFilesUpdated()
	{
	}
	
	/// <summary>
	/// Notifies the flow controller first, then drops the list. After this, GetChallengeById
	/// returns null until the next successful fetch.
	/// </summary>
	protected override void HandleUserSignedOut()
	{
		mChallengeFlowController.HandleUserSignedOut();
		
		if( mChallengeEntryList != null )
		{
			mChallengeEntryList.Clear();
			mChallengeEntryList = null;
		}
		mProcessedChallengeEntry = null;
	}
	
	public IChallengeFlowController ChallengeFlowController {
		get { return mChallengeFlowController; }
	}
	
	
	/// <summary>
	/// Returns the result of Clone on the stored list rather than the field itself.
	/// </summary>
	public List<ChallengeEntry> ChallengeEntryList
	{
		get { return mChallengeEntryList.Clone(); }
	}
	
	
	
	
	/// <summary>
	/// The result arrives only through OnUserChallengesFetched.
	/// </summary>
	public void FetchUserChallenges()
	{
		GetUserChallengesRequest request = new GetUserChallengesRequest();
		ServerComManager.Instance.Request<GetUserChallengesResponse>(request, OnGetUserChallengesResponse);
	}
	
	/// <summary>
	/// On success the server list replaces any earlier one. Missing names are then filled in before
	/// listeners are told.
	/// </summary>
	private void OnGetUserChallengesResponse(GetUserChallengesResponse aServerResponse)
	{
		if( !aServerResponse.IsSuccess )
		{
			RaiseUserChallengesFetched(EChallengeErrorCode.ChallengeEntryNotFetched);
			return;
		}
		
		mChallengeEntryList = aServerResponse.ChallengeList;
		
		// For an entry the user received: if the sender has a Facebook id, the sender is cached
		// with FacebookModule; otherwise, when SenderId is 0 or less, a fixed first and last name
		// is written. For an entry the user sent, a ReceiverId of 0 or less gets a different fixed
		// name. Example: a received entry with SenderId 0 and an empty SenderFacebookId gets the
		// fixed sender name.
		long localPlayerId = AuthenticationModule.Instance.UserDatabaseId;
		int entryCount = mChallengeEntryList.Count;
		for(int i = 0; i < entryCount; ++i)
		{
			ChallengeEntry entry = mChallengeEntryList[i];
			if( !entry.IsUserSender(localPlayerId) )
			{
				if( !string.IsNullOrEmpty(entry.SenderFacebookId) )
				{
					FacebookModule.Instance.CacheFacebookPlayer(entry.SenderFacebookId, entry.SenderFirstName, entry.SenderLastName);
				}
				else if( entry.SenderId <= 0 )
				{
					entry.SenderFirstName = "Nora";
					entry.SenderLastName = "Whitfield";
				}
			}
			else if( entry.ReceiverId <= 0 )
			{
				entry.ReceiverFirstName = "Lina";
				entry.ReceiverLastName = "Marsh";
			}
		}
		
		// Success is reported even when the server list is empty.
		RaiseUserChallengesFetched(EChallengeErrorCode.Success);
	}
	
	private void RaiseUserChallengesFetched(EChallengeErrorCode aErrorCode)
	{
		if( OnUserChallengesFetched != null )
		{
			OnUserChallengesFetched(aErrorCode);
		}
	}
	
	
	
	
	/// <summary>
	/// Dispatches on ChallengeType. Any type other than Random or Friend is logged and answered
	/// with InvalidChallenge, and no request is sent.
	/// </summary>
	public void SendChallenge(AbstractChallenge aPendingChallenge)
	{
		switch( aPendingChallenge.ChallengeType )
		{
		case EChallengeType.Random:
			SendRandomChallenge(aPendingChallenge as RandomChallenge);
			break;
		case EChallengeType.Friend:
			SendFriendChallenge(aPendingChallenge as FriendChallenge);
			break;
		default:
			string errorMessage = string.Format("Challenge of type '{0}' cannot be sent.", aPendingChallenge.ChallengeType);
			Logger.Log(ELogCategory.Challenge, errorMessage, ELogLevel.Error);
			RaiseChallengeSent(EChallengeErrorCode.InvalidChallenge);
			break;
		}
	}
	
	private void RaiseChallengeSent(EChallengeErrorCode aErrorCode)
	{
		if( OnChallengeSent != null )
		{
			OnChallengeSent(aErrorCode);
		}
	}
	
	
	/// <summary>
	/// The receiver id is taken from the opponent cast to HumanOpponent and sent as a string. The
	/// score, seed and current game stats go with it.
	/// </summary>
	public void SendFriendChallenge(FriendChallenge aPendingChallenge)
	{
		ChallengeFriendRequest request = new ChallengeFriendRequest();
		request.ReceiverUserId = ((HumanOpponent)aPendingChallenge.Opponent).UniqueUserId.ToString();
		request.SenderScore = aPendingChallenge.UserScore;
		
		request.Seed = aPendingChallenge.RandomSeed;
		request.GameStats = GameStatsController.Instance.ServerGameStats;
		// The stats are reset right after being read into the request and before the server
		// answers, so a failed send does not bring them back.
		GameStatsController.Instance.ResetStats();
		
		ServerComManager.Instance.Request<ChallengeFriendResponse>(request, OnChallengeFriendResponseReceived);
	}
	
	/// <summary>
	/// A transport failure and every non-success status, including the two listed, are all reported
	/// as FriendChallengeNotSent.
	/// </summary>
	private void OnChallengeFriendResponseReceived(ChallengeFriendResponse aServerResponse)
	{
		if( !aServerResponse.IsSuccess )
		{
			RaiseChallengeSent(EChallengeErrorCode.FriendChallengeNotSent);
			return;
		}
		
		switch( aServerResponse.StatusCode )
		{
		case EResponseStatusCode.Success:
			RaiseChallengeSent(EChallengeErrorCode.Success);
			break;
		case EResponseStatusCode.ChallengeReceiverCouldntBeFound:
		case EResponseStatusCode.ChallengeCannotChallengeYourself:
		default:
			RaiseChallengeSent(EChallengeErrorCode.FriendChallengeNotSent);
			break;
		}
	}
	
	
	/// <summary>
	/// Unlike the friend path, the opponent's UniqueUserId is sent as OpponentId without a cast.
	/// Stats are read and then reset in the same order as the friend path.
	/// </summary>
	public void SendRandomChallenge(RandomChallenge aPendingChallenge)
	{
		ChallengeRandomRequest request = new ChallengeRandomRequest();
		
		request.OpponentId = aPendingChallenge.Opponent.UniqueUserId;
		request.SenderScore = aPendingChallenge.UserScore;
		
		request.Seed = aPendingChallenge.RandomSeed;
		request.GameStats = GameStatsController.Instance.ServerGameStats;
		GameStatsController.Instance.ResetStats();
		
		ServerComManager.Instance.Request<ChallengeRandomResponse>(request, OnChallengeRandomResponseReceived);
	}
	
	/// <summary>
	/// Any failure, whether in transport or in status, becomes RandomChallengeNotSent.
	/// </summary>
	private void OnChallengeRandomResponseReceived(ChallengeRandomResponse aServerResponse)
	{
		if( !aServerResponse.IsSuccess )
		{
			RaiseChallengeSent(EChallengeErrorCode.RandomChallengeNotSent);
			return;
		}
		
		switch( aServerResponse.StatusCode )
		{
		case EResponseStatusCode.Success:
			RaiseChallengeSent(EChallengeErrorCode.Success);
			break;
		case EResponseStatusCode.ChallengeReceiverCouldntBeFound:
		default:
			RaiseChallengeSent(EChallengeErrorCode.RandomChallengeNotSent);
			break;
		}
	}
	
	
	
	
	/// <summary>
	/// Forwards the challenge's id and score to the id-based overload.
	/// </summary>
	public void CompleteChallenge(AbstractChallenge aChallenge)
	{
		CompleteChallenge(aChallenge.ChallengeId, aChallenge.UserScore);
	}

	
	/// <summary>
	/// The guard against completing the user's own challenge applies only when the id is found
	/// locally. An unknown id is still sent to the server, and the callback then finds no entry to
	/// mark.
	/// </summary>
	public void CompleteChallenge(int aChallengeId, int aUserScore)
	{
		mProcessedChallengeEntry = GetChallengeById(aChallengeId);
		if( mProcessedChallengeEntry != null )
		{
			if( mProcessedChallengeEntry.IsUserSender(AuthenticationModule.Instance.UserDatabaseId) )
			{
				Logger.Log(ELogCategory.Challenge, "Cannot complete a Challenge that was sent by the User.", ELogLevel.Error);
				RaiseChallengeCompleted(EChallengeErrorCode.ChallengeNotCompleted, null);
				return;
			}
		}
		
		CompleteChallengeRequest request = new CompleteChallengeRequest();
		request.ChallengeId = aChallengeId;
		request.ReceiverScore = aUserScore;
		
		request.GameStats = GameStatsController.Instance.ServerGameStats;
		GameStatsController.Instance.ResetStats();
		
		ServerComManager.Instance.Request<CompleteChallengeResponse>(request, OnCompleteChallengeResponseReceived);
	}
	
	/// <summary>
	/// On success the steps run in this order: the full item list is logged, RINGO items are
	/// removed, the remaining items are added to inventory, level-up rewards are added, logged and
	/// queued, the local entry is completed, and the event is raised.
	/// </summary>
	private void OnCompleteChallengeResponseReceived(CompleteChallengeResponse aServerResponse)
	{
		if( !aServerResponse.IsSuccess )
		{
			RaiseChallengeCompleted(EChallengeErrorCode.ChallengeRequestFailed, null);
			return;
		}
		
		switch( aServerResponse.StatusCode )
		{
		case EResponseStatusCode.Success:
			AdModule.Instance.PellaNoBI.LogAddedInventory(aServerResponse.ItemList, EGHBIString.CurrencyAddIncomingChallengeCompleteRewards);

			// Because the removal runs after the log call, the log sees RINGO items but inventory
			// and listeners do not. Example: [RINGO x50, item B] logs both items, adds only B and
			// passes [B] to the event.
			aServerResponse.ItemList.RemoveAll(x => x.ItemTemplateId == EItemTemplateId.RINGO);

			BelmeZa.MonoSingleton<InventoryModule>.Instance.AddInventoryItems(aServerResponse.ItemList, EGHBIString.CurrencyAddIncomingChallengeCompleteRewards);
			
			// A null or empty level-up list skips adding, logging and queueing. Unlike the item
			// list, this list is added first and logged second.
			if( (aServerResponse.LevelUpRewardList != null)
			    && (aServerResponse.LevelUpRewardList.Count > 0 ) )
			{

				BelmeZa.MonoSingleton<InventoryModule>.Instance.AddInventoryItems(aServerResponse.LevelUpRewardList, EGHBIString.CurrencyAddIncomingChallengeCompleteLevelUp);
				AdModule.Instance.PellaNoBI.LogAddedInventory(aServerResponse.LevelUpRewardList, EGHBIString.CurrencyAddIncomingChallengeCompleteLevelUp);
				mChallengeFlowController.QueueLevelUpRewards(aServerResponse.LevelUpRewardList);
			}
			
			
			// The entry is null when the id was not in the local list. In that case only the local
			// completion step is skipped.
			if( mProcessedChallengeEntry != null )
			{
				mProcessedChallengeEntry.Complete();
				mProcessedChallengeEntry = null;
			}
			RaiseChallengeCompleted(EChallengeErrorCode.Success, aServerResponse.ItemList);
			break;
		case EResponseStatusCode.ChallengeAlreadyCompleted:
		case EResponseStatusCode.ChallengeUnauthorizedToModifyChallenge:
		case EResponseStatusCode.ChallengeDoesntExistsAnymore:
		default:
			RaiseChallengeCompleted(EChallengeErrorCode.ChallengeNotCompleted, null);
			break;
		}
	}

	private void RaiseChallengeCompleted(EChallengeErrorCode aErrorCode, List<InventoryItem> aRewardList)
	{
		if( OnChallengeComplete != null )
		{
			OnChallengeComplete(aErrorCode, aRewardList);
		}
	}


	/// <summary>
	/// This and the three purchase calls below are the same pattern with different request types.
	/// They take no arguments and change no local state.
	/// </summary>
	public void ChallengeFriendPurchase()
	{
		ChallengePurchaseFriendRequest request = new ChallengePurchaseFriendRequest();
		ServerComManager.Instance.Request<ChallengePurchaseFriendResponse>(request, OnChallengePurchaseFriendResponse);
	}

	private void OnChallengePurchaseFriendResponse(ChallengePurchaseFriendResponse aServerResponse)
	{
		if( !aServerResponse.IsSuccess )
		{
			RaiseChallengePurchase(EChallengeErrorCode.ChallengePurchaseFailed);
			return;
		}
		
		// Any status other than Success is reported as NotEnoughFounds, whatever the server's
		// actual status was.
		if( aServerResponse.StatusCode == EResponseStatusCode.Success )
		{
			RaiseChallengePurchase(EChallengeErrorCode.Success);
		}
		else
		{
			RaiseChallengePurchase(EChallengeErrorCode.NotEnoughFounds);
		}
	}

	public void ChallengeFriendResponsePurchase()
	{
		ChallengePurchaseFriendResponseRequest request = new ChallengePurchaseFriendResponseRequest();
		ServerComManager.Instance.Request<ChallengePurchaseFriendResponseResponse>(request, OnChallengePurchaseFriendResponseResponse);
	}

	private void OnChallengePurchaseFriendResponseResponse(ChallengePurchaseFriendResponseResponse aServerResponse)
	{
		if( !aServerResponse.IsSuccess )
		{
			RaiseChallengePurchase(EChallengeErrorCode.ChallengePurchaseFailed);
			return;
		}
		
		if( aServerResponse.StatusCode == EResponseStatusCode.Success )
		{
			RaiseChallengePurchase(EChallengeErrorCode.Success);
		}
		else
		{
			RaiseChallengePurchase(EChallengeErrorCode.NotEnoughFounds);
		}
	}


	public void ChallengeRandomPurchase()
	{
		ChallengePurchaseRandomRequest request = new ChallengePurchaseRandomRequest();
		ServerComManager.Instance.Request<ChallengePurchaseRandomResponse>(request, OnChallengePurchaseRandomResponse);
	}

	private void OnChallengePurchaseRandomResponse(ChallengePurchaseRandomResponse aServerResponse)
	{
		if( !aServerResponse.IsSuccess )
		{
			RaiseChallengePurchase(EChallengeErrorCode.ChallengePurchaseFailed);
			return;
		}
		
		if( aServerResponse.StatusCode == EResponseStatusCode.Success )
		{
			RaiseChallengePurchase(EChallengeErrorCode.Success);
		}
		else
		{
			RaiseChallengePurchase(EChallengeErrorCode.NotEnoughFounds);
		}
	}


	public void ChallengeRandomResponsePurchase()
	{
		ChallengePurchaseRandomResponseRequest request = new ChallengePurchaseRandomResponseRequest();
		ServerComManager.Instance.Request<ChallengePurchaseRandomResponseResponse>(request, OnChallengePurchaseRandomResponseResponse);
	}

	private void OnChallengePurchaseRandomResponseResponse(ChallengePurchaseRandomResponseResponse aServerResponse)
	{
		if( !aServerResponse.IsSuccess )
		{
			RaiseChallengePurchase(EChallengeErrorCode.ChallengePurchaseFailed);
			return;
		}
		
		if( aServerResponse.StatusCode == EResponseStatusCode.Success )
		{
			RaiseChallengePurchase(EChallengeErrorCode.Success);
		}
		else
		{
			RaiseChallengePurchase(EChallengeErrorCode.NotEnoughFounds);
		}
	}



	
	private void RaiseChallengePurchase(EChallengeErrorCode aErrorCode)
	{
		if( OnChallengePurchase != null )
		{
			OnChallengePurchase(aErrorCode);
		}
	}


	
	
	/// <summary>
	/// Needs the entry locally and fails at once without one. aIsSender picks the request subclass.
	/// The receiver score comes from the stored entry for a sender and from aUserScore for a
	/// receiver. The sender score always comes from the entry. Example: a receiver passing 120 on
	/// an entry with SenderScore 90 sends 90 and 120.
	/// </summary>
	public void GetChallengeResults(int aChallengeId, bool aIsSender, int aUserScore)
	{
		mProcessedChallengeEntry = GetChallengeById(aChallengeId);
		
		if( mProcessedChallengeEntry == null )
		{
			RaiseChallengeResultsFetched(EChallengeErrorCode.ChallengeRequestFailed, -1, -1);
			return;
		}
		
		ChallengeResultRequest request = null;
		if( aIsSender )
		{
			request = new ChallengeResultSenderRequest();
			request.ReceiverScore = mProcessedChallengeEntry.ReceiverScore;
		}
		else
		{
			request = new ChallengeResultReceiverRequest();
			request.ReceiverScore = aUserScore;
		}
		
		request.SenderScore = mProcessedChallengeEntry.SenderScore;
		
		ServerComManager.Instance.Request<ChallengeResultResponse>(request, OnChallengeResultsResponseReceived);
	}
	
	/// <summary>
	/// A non-success status still passes the server's GainedXP and RingosWon values, but with a
	/// failure code.
	/// </summary>
	private void OnChallengeResultsResponseReceived(ChallengeResultResponse aServerResponse)
	{
		if( !aServerResponse.IsSuccess )
		{
			RaiseChallengeResultsFetched(EChallengeErrorCode.ChallengeRequestFailed, -1, -1);
			return;
		}
		
		switch( aServerResponse.StatusCode )
		{
		case EResponseStatusCode.Success:
			// The event is raised before the RINGO item is added, so listeners run before
			// inventory reflects the win.
			RaiseChallengeResultsFetched(EChallengeErrorCode.Success, aServerResponse.GainedXP, aServerResponse.RingosWon);
			
			// Wraps RingosWon into a single RINGO item so it can go through AddInventoryItems,
			// which takes a list.
			InventoryItem ringosInventoryItem = new InventoryItem();
			ringosInventoryItem.ItemTemplateId = EItemTemplateId.RINGO;
			ringosInventoryItem.Quantity = aServerResponse.RingosWon;
			List<InventoryItem> ringosInventory = new List<InventoryItem>(){ringosInventoryItem};
			
			BelmeZa.MonoSingleton<InventoryModule>.Instance.AddInventoryItems(ringosInventory, EGHBIString.SourceChallenge);
			break;
		default:
			RaiseChallengeResultsFetched(EChallengeErrorCode.ChallengeRequestFailed, aServerResponse.GainedXP, aServerResponse.RingosWon);
			break;
		}
	}
	
	/// <summary>
	/// Both counts default to -1 for callers that report failure without values.
	/// </summary>
	private void RaiseChallengeResultsFetched(EChallengeErrorCode aErrorCode, int aXPGained = -1, int aRingosWon = -1)
	{
		if( OnChallengeResultsFetched != null )
		{
			OnChallengeResultsFetched(aErrorCode, aXPGained, aRingosWon);
		}
	}
	
	
	
	
	/// <summary>
	/// Forwards the challenge's id to the id-based overload.
	/// </summary>
	public void ClaimChallengeRewards(AbstractChallenge aChallenge)
	{
		ClaimChallengeRewards(aChallenge.ChallengeId);
	}
	
	/// <summary>
	/// No local entry is required here. If the id is unknown, the request still goes out, and the
	/// callback skips marking SenderClaimedReward.
	/// </summary>
	public void ClaimChallengeRewards(int aChallengeId)
	{
		mProcessedChallengeEntry = GetChallengeById(aChallengeId);
		
		ClaimChallengeRewardsRequest request = new ClaimChallengeRewardsRequest();
		request.ChallengeId = aChallengeId;
		ServerComManager.Instance.Request<ClaimChallengeRewardsResponse>(request, OnClaimChallengeRewardsResponseReceived);
	}
	
	/// <summary>
	/// Follows the same log, strip, add and level-up steps as the complete callback. It marks the
	/// entry as sender-claimed instead of completing it, and it leaves the entry in the list.
	/// </summary>
	private void OnClaimChallengeRewardsResponseReceived(ClaimChallengeRewardsResponse aServerResponse)
	{
		if( !aServerResponse.IsSuccess )
		{
			RaiseChallengeRewardsClaimed(EChallengeErrorCode.ChallengeRequestFailed);
			return;
		}
		
		switch( aServerResponse.StatusCode )
		{
		case EResponseStatusCode.Success:
			AdModule.Instance.PellaNoBI.LogAddedInventory(aServerResponse.ItemList, EGHBIString.CurrencyAddOutgoingChallengeCompleteRewards);

			aServerResponse.ItemList.RemoveAll(x => x.ItemTemplateId == EItemTemplateId.RINGO);

			BelmeZa.MonoSingleton<InventoryModule>.Instance.AddInventoryItems(aServerResponse.ItemList, EGHBIString.CurrencyAddOutgoingChallengeCompleteRewards);
			
			if( mProcessedChallengeEntry != null )
			{
				mProcessedChallengeEntry.SenderClaimedReward = true;
			}
			
			if( (aServerResponse.LevelUpRewardList != null)
			    && (aServerResponse.LevelUpRewardList.Count > 0 ) )
			{

				BelmeZa.MonoSingleton<InventoryModule>.Instance.AddInventoryItems(aServerResponse.LevelUpRewardList, EGHBIString.CurrencyAddOutgoingChallengeCompleteLevelUp);
				AdModule.Instance.PellaNoBI.LogAddedInventory(aServerResponse.LevelUpRewardList, EGHBIString.CurrencyAddOutgoingChallengeCompleteLevelUp);
				mChallengeFlowController.QueueLevelUpRewards(aServerResponse.LevelUpRewardList);
			}
			
			RaiseChallengeRewardsClaimed(EChallengeErrorCode.Success, aServerResponse.ItemList);
			break;
		case EResponseStatusCode.ChallengeRewardAlreadyClaimed:
		case EResponseStatusCode.ChallengeUnauthorizedToClaimReward:
		case EResponseStatusCode.ChallengeNotCompleted:
		case EResponseStatusCode.ChallengeDoesntExistsAnymore:
		default:
			RaiseChallengeRewardsClaimed(EChallengeErrorCode.ChallengeNotCompleted);
			break;
		}
	}
	
	private void RaiseChallengeRewardsClaimed(EChallengeErrorCode aErrorCode, List<InventoryItem> aRewardList = null)
	{
		if( OnChallengeRewardsClaimed != null )
		{
			OnChallengeRewardsClaimed(aErrorCode, aRewardList);
		}
	}
	
	
	
	
	/// <summary>
	/// A user whose MatchesSent is 0 gets a local level-1 NpcOpponent, and the event fires
	/// synchronously before this method returns, with no request sent. Otherwise aForcedUserId, -1
	/// by default, goes to the server as OpponentId.
	/// </summary>
	public void FetchRandomOpponent(long aForcedUserId = -1)
	{
		GetRandomOpponentRequest request = new GetRandomOpponentRequest();
		request.OpponentId = aForcedUserId;
		if( BelmeZa.MonoSingleton<ProfileModule>.Instance.UserProfile.MatchesSent > 0 )
		{
			ServerComManager.Instance.Request<GetRandomOpponentResponse>(request, OnGetRandomOpponentResponse);
		}
		else
		{
			string username = UsernameUtil.FormatUsername("Lina", "Marsh");
			NpcOpponent randomOpponent = new NpcOpponent(username, NpcOpponent.NpcOpponentType.CHALLENGE_SENT);
			randomOpponent.SetLevel(1);
			RaiseRandomOpponentFound(EChallengeErrorCode.Success, randomOpponent);
		}
	}
	
	/// <summary>
	/// On success the opponent's level is derived by InventoryModule from the returned experience
	/// value.
	/// </summary>
	private void OnGetRandomOpponentResponse(GetRandomOpponentResponse aServerResponse)
	{
		if( !aServerResponse.IsSuccess )
		{
			RaiseRandomOpponentFound(EChallengeErrorCode.ChallengeRequestFailed);
			return;
		}
		
		switch( aServerResponse.StatusCode )
		{
		case EResponseStatusCode.Success:
			string username = UsernameUtil.FormatUsername(aServerResponse.FirstName, aServerResponse.LastName);
			HumanOpponent randomOpponent = new HumanOpponent(username, aServerResponse.FacebookId, aServerResponse.PlayerId);
			randomOpponent.SetLevel(BelmeZa.MonoSingleton<InventoryModule>.Instance.GetLevelFromExperience(aServerResponse.OpponentExperience));
			RaiseRandomOpponentFound(EChallengeErrorCode.Success, randomOpponent);
			break;
		case EResponseStatusCode.ChallengeReceiverCouldntBeFound:
		default:
			RaiseRandomOpponentFound(EChallengeErrorCode.ChallengeRequestFailed);
			break;
		}
	}
	
	private void RaiseRandomOpponentFound(EChallengeErrorCode aErrorCode, IOpponent aRandomOpponent = null)
	{
		if( OnRandomOpponentFound != null )
		{
			OnRandomOpponentFound(aErrorCode, aRandomOpponent);
		}
	}
	
	
	
	
	/// <summary>
	/// Forwards the challenge's id to the id-based overload.
	/// </summary>
	public void ForfeitChallenge(AbstractChallenge aChallenge)
	{
		ForfeitChallenge(aChallenge.ChallengeId);
	}
	
	/// <summary>
	/// Like claiming, this needs no local entry. The callback then only skips the local update.
	/// </summary>
	public void ForfeitChallenge(int aChallengeId)
	{
		mProcessedChallengeEntry = GetChallengeById(aChallengeId);
		
		ForfeitChallengeRequest request = new ForfeitChallengeRequest();
		request.ChallengeId = aChallengeId;
		ServerComManager.Instance.Request<ForfeitChallengeResponse>(request, OnForfeitChallengeResponse);
	}
	
	/// <summary>
	/// ChallengeAlreadyCompleted is handled the same as Success. The local entry is marked
	/// sender-claimed and completed, and forfeit success is reported.
	/// </summary>
	private void OnForfeitChallengeResponse(ForfeitChallengeResponse aServerResponse)
	{
		if( !aServerResponse.IsSuccess )
		{
			RaiseChallengeForfeited(EChallengeErrorCode.ChallengeRequestFailed);
			return;
		}
		
		switch( aServerResponse.StatusCode )
		{
		case EResponseStatusCode.ChallengeAlreadyCompleted:
		case EResponseStatusCode.Success:
			if( mProcessedChallengeEntry != null )
			{
				mProcessedChallengeEntry.SenderClaimedReward = true;
				mProcessedChallengeEntry.Complete();
				mProcessedChallengeEntry = null;
			}
			
			RaiseChallengeForfeited(EChallengeErrorCode.Success);
			break;
		case EResponseStatusCode.ChallengeUnauthorizedToModifyChallenge:
		case EResponseStatusCode.ChallengeDoesntExistsAnymore:
		default:
			RaiseChallengeForfeited(EChallengeErrorCode.ChallengeNotCompleted);
			break;
		}
	}
	
	private void RaiseChallengeForfeited(EChallengeErrorCode aErrorCode)
	{
		if( OnChallengeForfeited != null )
		{
			OnChallengeForfeited(aErrorCode);
		}
	}
	
	
	
	
	/// <summary>
	/// The public entry point. The id-based overload below is private.
	/// </summary>
	public void ExtendsChallenge(AbstractChallenge aChallenge)
	{
		ExtendsChallenge(aChallenge.ChallengeId);
	}
	
	/// <summary>
	/// Three local checks run before anything is sent: the entry must exist, the user must not be
	/// its sender, and at most ten minutes may remain. Example: with a TimeoutDate of 12:30, a
	/// server time of 12:25 leaves 5 minutes and the request is sent, while 12:10 leaves 20 minutes
	/// and the call fails without a request.
	/// </summary>
	private void ExtendsChallenge(int aChallengeId)
	{
		mProcessedChallengeEntry = GetChallengeById(aChallengeId);
		if( mProcessedChallengeEntry == null )
		{
			RaiseChallengeExtended(EChallengeErrorCode.ChallengeRequestFailed);
			return;
		}
		if( mProcessedChallengeEntry.IsUserSender(AuthenticationModule.Instance.UserDatabaseId) )
		{
			Logger.Log(ELogCategory.Challenge, "Cannot extend a Challenge created by the User.", ELogLevel.Error);
			RaiseChallengeExtended(EChallengeErrorCode.ChallengeRequestFailed);
			return;
		}
		
		const int MIN_DEC = 10;
		
		// Time left is measured against TimeModule's server time, not the device clock.
		TimeSpan timeLeft = mProcessedChallengeEntry.TimeoutDate - BelmeZa.MonoSingleton<TimeModule>.Instance.ServerTime;
		TimeSpan minTimeLeftBeforeExtending = new TimeSpan(0, MIN_DEC, 0);
		if( timeLeft > minTimeLeftBeforeExtending )
		{
			RaiseChallengeExtended(EChallengeErrorCode.ChallengeRequestFailed);
			return;
		}
		
		
		ExtendsChallengeRequest request = new ExtendsChallengeRequest();
		request.ChallengeId = aChallengeId;
		ServerComManager.Instance.Request<ExtendsChallengeResponse>(request, OnExtendsChallengeResponse);
	}
	
	/// <summary>
	/// On success the local TimeoutDate is pushed out by the same ten minutes used in the check, so
	/// both constants must be kept in step.
	/// </summary>
	private void OnExtendsChallengeResponse(ExtendsChallengeResponse aServerResponse)
	{
		if( !aServerResponse.IsSuccess )
		{
			RaiseChallengeExtended(EChallengeErrorCode.ChallengeRequestFailed);
			return;
		}
		
		switch( aServerResponse.StatusCode )
		{
		case EResponseStatusCode.Success:
			const int MIN_DEC = 10;
			
			mProcessedChallengeEntry.TimeoutDate += new TimeSpan(0, MIN_DEC, 0);
			RaiseChallengeExtended(EChallengeErrorCode.Success);
			break;
		case EResponseStatusCode.ChallengeAlreadyCompleted:
		case EResponseStatusCode.ChallengeUnauthorizedToModifyChallenge:
		case EResponseStatusCode.ChallengeDoesntExistsAnymore:
		default:
			RaiseChallengeExtended(EChallengeErrorCode.ChallengeNotCompleted);
			break;
		}
	}
	
	private void RaiseChallengeExtended(EChallengeErrorCode aErrorCode)
	{
		if( OnChallengeExtended != null )
		{
			OnChallengeExtended(aErrorCode);
		}
	}
	
	
	
	
	public void DeleteOrHideChallenge(AbstractChallenge aChallenge)
	{
		DeleteOrHideChallenge(aChallenge.ChallengeId);
	}
	
	/// <summary>
	/// The sender of the challenge sends DeleteCompletedChallengeRequest and the receiver sends
	/// HideCompletedChallengeRequest. Both are answered through HideCompletedChallengeResponse and
	/// the same callback.
	/// </summary>
	public void DeleteOrHideChallenge(int aChallengeId)
	{
		mProcessedChallengeEntry = GetChallengeById(aChallengeId);

		if( mProcessedChallengeEntry == null )
		{
			RaiseChallengeDeleted(EChallengeErrorCode.ChallengeNotDeleted);
			return;
		}

		if( mProcessedChallengeEntry.IsUserSender(AuthenticationModule.Instance.UserDatabaseId) )
		{
			DeleteCompletedChallengeRequest request = new DeleteCompletedChallengeRequest();
			request.ChallengeId = aChallengeId;
			ServerComManager.Instance.Request<HideCompletedChallengeResponse>(request, OnHideCompletedChallengeRequest);
		}
		else
		{
			HideCompletedChallengeRequest request = new HideCompletedChallengeRequest();
			request.ChallengeId = aChallengeId;
			ServerComManager.Instance.Request<HideCompletedChallengeResponse>(request, OnHideCompletedChallengeRequest);
		}
	}
	
	/// <summary>
	/// On success the entry is removed from the list and the slot is cleared before the event
	/// fires, so listeners receive the removed entry.
	/// </summary>
	private void OnHideCompletedChallengeRequest(HideCompletedChallengeResponse aServerResponse)
	{
		if( !aServerResponse.IsSuccess )
		{
			RaiseChallengeDeleted(EChallengeErrorCode.ChallengeRequestFailed);
			return;
		}
		
		switch( aServerResponse.StatusCode )
		{
		case EResponseStatusCode.Success:
			RemoveChallenge(mProcessedChallengeEntry);
			ChallengeEntry deletedChallengeEntry = mProcessedChallengeEntry;
			mProcessedChallengeEntry = null;
			RaiseChallengeDeleted(EChallengeErrorCode.Success, deletedChallengeEntry);
			break;
		case EResponseStatusCode.ChallengeNotCompleted:
		case EResponseStatusCode.ChallengeRewardNotClaimed:
		case EResponseStatusCode.ChallengeUnauthorizedToModifyChallenge:
		default:
			RaiseChallengeDeleted(EChallengeErrorCode.ChallengeNotDeleted);
			break;
		}
	}
	
	private void RaiseChallengeDeleted(EChallengeErrorCode aErrorCode, ChallengeEntry aDeletedChallenge = null)
	{
		if( OnChallengeDeleted != null )
		{
			OnChallengeDeleted(aErrorCode, aDeletedChallenge);
		}
	}
	
	
	
	
	/// <summary>
	/// Sends no challenge id and changes no local state. Only the event reports the outcome.
	/// </summary>
	public void CancelChallenge()
	{
		CancelChallengeRequest request = new CancelChallengeRequest();
		ServerComManager.Instance.Request<CancelChallengeResponse>(request, OnCancelChallengeResponse);
	}
	
	private void OnCancelChallengeResponse(CancelChallengeResponse aServerResponse)
	{
		if( !aServerResponse.IsSuccess )
		{
			RaiseChallengeCanceled(EChallengeErrorCode.ChallengeRequestFailed);
			return;
		}
		
		switch( aServerResponse.StatusCode )
		{
		case EResponseStatusCode.Success:
			RaiseChallengeCanceled(EChallengeErrorCode.Success);
			break;
		default:
			RaiseChallengeCanceled(EChallengeErrorCode.ChallengeNotCanceled);
			break;
		}
	}
	
	private void RaiseChallengeCanceled(EChallengeErrorCode aErrorCode)
	{
		if( OnChallengeCanceled != null )
		{
			OnChallengeCanceled(aErrorCode);
		}
	}
	
	
	
	
	/// <summary>
	/// Throws when no list has been fetched. An entry that is not in the list is ignored.
	/// </summary>
	private void RemoveChallenge(ChallengeEntry aChallengeEntry)
	{
		if( mChallengeEntryList == null )
		{
			throw new InvalidOperationException("User's Challenge List is 'null'.");
		}
		
		int removeIndex = mChallengeEntryList.IndexOf(aChallengeEntry);
		if( removeIndex >= 0 )
		{
			mChallengeEntryList.RemoveAt(removeIndex);
		}
	}
	
	
	
	
	/// <summary>
	/// A linear scan that returns the first entry with a matching id. It returns null when no list
	/// exists or nothing matches.
	/// </summary>
	public ChallengeEntry GetChallengeById(int aChallengeId)
	{
		if( mChallengeEntryList == null )
		{
			return null;
		}
		
		int entryCount = mChallengeEntryList.Count;
		for(int i = 0; i < entryCount; ++i)
		{
			ChallengeEntry challengeEntry = mChallengeEntryList[i];
			if( challengeEntry.ChallengeId == aChallengeId )
			{
				return challengeEntry;
			}
		}
		
		return null;
	}
	
	
	
	
	/// <summary>
	/// Range with int arguments excludes its upper bound, so the seed lies between 1 and
	/// Int32.MaxValue - 1 and is never 0 or negative.
	/// </summary>
	public int CreateRandomSeed()
	{
		//Generates a random number that will be used by the pseudo random number generator. (http://docs.unity3d.com/Documentation/ScriptReference/Random.initState.html)
		return UnityEngine.Random.Range(1, Int32.MaxValue); 
	}
	
	
}
