/*
 * Drives the lobby screen. On awake it sets the view state from how many matches the profile has
 * sent, requests the invite-reward state from the server, and builds the Facebook login reward
 * totals from the first IncentiveInviteConfig template. Button handlers send analytics events,
 * show the basic waiter and subscribe to challenge or account-data events; those two callbacks
 * unsubscribe themselves. Reward helpers merge RewardTemplate lists into item-to-quantity
 * dictionaries, which GrantRewardItems turns into inventory items. FacebookInviteesReady signals
 * that the invite-ID lists were refreshed or that the request failed.
 */
using System;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;
using Facebook.Unity;
using com.garrarel.slingo.templates;
using allalor.common.patterns;
using com.garrarel.snowstorm.template;
using Debug = UnityEngine.Debug;

[RequireComponent(typeof(LobbyView))]
public class LobbyController : BaseController
{
	/// <summary>
	/// Screen passed to LaunchChallenge after a successful challenge; it is serialized, so its
	/// value can be set in the Unity inspector, and it defaults to the lobby.
	/// </summary>
	[SerializeField]
	private EScreens.Game _backContext = EScreens.Game.LobbyScreen;

	private RequiredAccountDataFetcher mRequiredAccountDataFetcher;
	
	/// <summary>
	/// Invoked after AddInvitedFriends handles a response, on success and on failure alike; it is
	/// null while nothing is subscribed.
	/// </summary>
	public Action FacebookInviteesReady = null;

    /// <summary>
    /// These invite lists are replaced, not appended to, on each successful AddInvitedFriends
    /// response, and left unchanged when the response fails.
    /// </summary>
    [HideInInspector]
    public List<string> acceptedFBInviteIds = new List<string>();
    [HideInInspector]
    public List<string> previouslyRewardedFBIds = new List<string>();
    /// <summary>
    /// This class never adds to this list; it only clears it after a successful MarkPlayerRewarded
    /// response.
    /// </summary>
    [HideInInspector]
    public List<string> displayedFriends = new List<string>();

	/// <summary>
	/// Item totals keyed by item id; the properties below return these same dictionary instances,
	/// so later rebuilds are visible through them.
	/// </summary>
	private Dictionary<EItemTemplateId,int> _facebookLoginRewards = new Dictionary<EItemTemplateId, int>();
	private Dictionary<EItemTemplateId,int> _facebookIncentiveRewards = new Dictionary<EItemTemplateId, int>();

	public Dictionary<EItemTemplateId, int> FacebookLoginRewards { get { return _facebookLoginRewards;} }
	public Dictionary<EItemTemplateId, int> FacebookIncentiveRewards { get { return _facebookIncentiveRewards;} }

	protected override void OnAwake()
	{
		base.OnAwake();

		// A profile that has never sent a match gets FIRST_PLAY; any other count gets DEFAULT.
		ELobbyScreenState aState = MonoSingleton<ProfileModule>.Instance.UserProfile.MatchesSent == 0 ? ELobbyScreenState.FIRST_PLAY : ELobbyScreenState.DEFAULT;
		(mView as LobbyView).SetScreenState(aState);
        
        //all logins and inviter buttons must be aware of the availability of the potential fb rewards
        IncentivizedFriendRewardRequest request = new IncentivizedFriendRewardRequest();
        // The reply is handled by AddInvitedFriends; CompileFacebookLoginRewards below does not
        // depend on it.
        MonoSingleton<ServerComManager>.Instance.Request<IncentivizedFriendRewardResponse>(request, AddInvitedFriends);

		CompileFacebookLoginRewards();
	}

    void AddInvitedFriends(IncentivizedFriendRewardResponse aServerResponse)
    {
        // On failure the ID lists keep their previous contents, but listeners are still notified,
        // so they hear back either way.
        if (aServerResponse.StatusCode != EResponseStatusCode.Success)
        {
            Debug.Log("LobbyController AddInvitedFriends invalid response - Status Code: " + aServerResponse.StatusCode.ToString());
            if (FacebookInviteesReady != null)
            {
                FacebookInviteesReady();
            }
            return;
        }

        // Clearing first makes both lists mirror this response exactly, with no entries carried
        // over from earlier requests.
        acceptedFBInviteIds.Clear();
        previouslyRewardedFBIds.Clear();

        foreach (string rewardedId in aServerResponse.Rewarded)
        {
            previouslyRewardedFBIds.Add(rewardedId);
        }

        foreach (string acceptedId in aServerResponse.Accepted)
        {
            acceptedFBInviteIds.Add(acceptedId);
        }

        if (FacebookInviteesReady != null)
        {
            FacebookInviteesReady();
        }
    }

	protected override void Destroy() {}

	/// <summary>
	/// Returning true reports the back action as handled once the main menu has been requested.
	/// </summary>
	public override bool ExecuteBackAction()
	{
		OnBackButtonClicked();
		return true;
	}
	
	protected override void CreateModel()
	{
		mModel = new LobbyModel();
	}
	
	private LobbyModel TypedModel
	{
		get
		{
			return mModel as LobbyModel;
		}
	}

	public void OnBackButtonClicked()
	{
		SlingoScreenManager.Instance.ChangeScreen(EScreens.Game.MainMenuScreen);
	}

	public void OnPlayFacebookFriendButtonClicked(GameObject aGameObject)
	{
		Dictionary<string,string> argList;
		Dictionary<string,string> tempList = new Dictionary<string, string>();
		tempList.Add("ringos",MonoSingleton<InventoryModule>.Instance.UserCoins.Quantity.ToString());
		argList = tempList;
        
        MonoSingleton<NotificationModule>.Instance.SendSwrveCustomEvent(ESwrveCustomEvent.FRIEND_CHALLENGE_SELECTED, argList);
        
		//Display wheel
		MonoSingleton<WaiterManager>.Instance.DisplayWaiter(EScreens.Waiter.BasicWaiter);
		
		// Subscribing before the challenge is created means the ready event is received even if it
		// fires during the call; OnChallengeReady removes this subscription.
		ChallengeModule.Instance.ChallengeFlowController.OnChallengeReady += OnChallengeReady;
		ChallengeModule.Instance.ChallengeFlowController.CreateFriendChallenge();
	}

	public void OnLinkToFacebookButtonClicked(GameObject go)
	{
		MonoSingleton<AdModule>.Instance.PellaNoBI.LogEvent(
			EGHBIEvent.UiAction,
			VELNOROActions.FacebookButton,
			"-",
			"-",
			VELNOROHandler.GetSharedExtensionData());

		MonoSingleton<WaiterManager>.Instance.DisplayWaiter(EScreens.Waiter.BasicWaiter);
		
		MonoSingleton<AuthenticationModule>.Instance.OnFacebookMergeComplete += MonoSingleton<AppManager>.Instance.OnFacebookMergeComplete;
		MonoSingleton<AuthenticationModule>.Instance.MergeWithFacebookAccountWithValidation();
		
		// Refreshes the model the next time account data arrives; the handler then detaches
		// itself, so it runs once per subscription.
		MonoSingleton<AppManager>.Instance.AccountDataFetched += UpdateModelAndUnsubscribe;
	}

	private void UpdateModelAndUnsubscribe()
	{
		OnModelUpdated();
		MonoSingleton<AppManager>.Instance.AccountDataFetched -= UpdateModelAndUnsubscribe;
	}
	
	public void OnPlayRandomButtonClicked(GameObject aGameObject)
	{
		Dictionary<string,string> argList;
		Dictionary<string,string> tempList = new Dictionary<string, string>();
		tempList.Add("ringos",MonoSingleton<InventoryModule>.Instance.UserCoins.Quantity.ToString());
		argList = tempList;
		
		MonoSingleton<NotificationModule>.Instance.SendSwrveCustomEvent(ESwrveCustomEvent.RANDOM_CHALLENGE_SELECTED, argList);

		//Display wheel
		MonoSingleton<WaiterManager>.Instance.DisplayWaiter(EScreens.Waiter.BasicWaiter);

		ChallengeModule.Instance.ChallengeFlowController.OnChallengeReady += OnChallengeReady;
		ChallengeModule.Instance.ChallengeFlowController.CreateRandomChallenge();
	}
	
	public void OnFriendInviteButtonClicked(GameObject go)
	{
		FB.AppRequest(
			message: "Come and play with me!",
			data: null,
			title: null,
			callback: MonoSingleton<AppManager>.Instance.OnFriendInviteClosed
		);
	}
	
	/// <summary>
	/// Shared by friend and random challenges: the subscription is removed and the waiter hidden
	/// before branching, so every result clears the waiter.
	/// </summary>
	private void OnChallengeReady(EChallengeErrorCode aErrorCode)
	{
		ChallengeModule.Instance.ChallengeFlowController.OnChallengeReady -= OnChallengeReady;

		MonoSingleton<WaiterManager>.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);

		switch(aErrorCode)
		{
			case EChallengeErrorCode.Success:
				ChallengeModule.Instance.ChallengeFlowController.LaunchChallenge(_backContext);
				break;
			case EChallengeErrorCode.Cancelled:
				//don't do anything is this case
				break;
			// Any code other than Success or Cancelled shows the generic error popup.
			default:
				MonoSingleton<PopupManager>.Instance.DisplayGenericError();
				break;
		}
	}

    public void RemovalRequest(List<string> removalList)
    {
        RemoveRewardedIdsRequest request = new RemoveRewardedIdsRequest();
        request.FacebookIds = removalList.Clone();
        
        MonoSingleton<ServerComManager>.Instance.Request<RemoveRewardedIdsResponse>(request, RemovalResponse);
    }

    public void RemovalResponse(RemoveRewardedIdsResponse serverResponse)
    {
        // A failure is only logged; nothing is retried or restored.
        if (serverResponse.StatusCode != EResponseStatusCode.Success)
        {
            Debug.LogError("RemovalResponse Failure: " + serverResponse.StatusCode.ToString());
            return;
        }
    }
    
    public void MarkFriendAsRewardedRequest(List<string> markList)
    {
        // Sends one FriendInvite event per ID, each carrying friend_id and accepted=1, before the
        // single server request that covers the whole list.
        for (int i = 0; i < markList.Count; i++)
        {
            Dictionary<string, object> data = VELNOROHandler.GetSharedExtensionData();
            data.Add("friend_id", markList[i]);
            data.Add("accepted", 1);
            MonoSingleton<AdModule>.Instance.PellaNoBI.LogEvent(EGHBIEvent.FriendInvite, markList[i], "1", "-", data);
        }
        
        MarkPlayerRewardedRequest request = new MarkPlayerRewardedRequest();
        request.FacebookIds = markList.Clone();
        
        MonoSingleton<ServerComManager>.Instance.Request<MarkPlayerRewardedResponse>(request, MarkFriendResponse);
    }

    public void MarkFriendResponse(MarkPlayerRewardedResponse serverResponse)
    {
        if (serverResponse.StatusCode != EResponseStatusCode.Success)
        {
            Debug.LogError("MarkFriendResponse Failure: " + serverResponse.StatusCode.ToString());
            return;
        }

        // Displayed friends are cleared only once the server confirms the IDs were marked.
        displayedFriends.Clear();
    }

    /// <summary>
    /// Rebuilds the login totals from FBMergeRewards, summing repeated items; two entries for the
    /// same item with 50 and 25 give 75.
    /// </summary>
    public void CompileFacebookLoginRewards()
    {
		_facebookLoginRewards.Clear();
		IncentiveInviteConfig facebookRewards = Singleton<TemplateManager>.Instance.GetFirstTemplate<IncentiveInviteConfig>();
		
		foreach(RewardTemplate rewardTemplate in facebookRewards.FBMergeRewards)
		{
			// Enum.Parse throws if the template's item string names no EItemTemplateId member,
			// which stops the rebuild partway through.
			EItemTemplateId itemId = (EItemTemplateId)Enum.Parse(typeof(EItemTemplateId), rewardTemplate.item);
			AddOrUpdateRewards(_facebookLoginRewards,itemId,rewardTemplate.quantity);
		}
    }

    /// <summary>
    /// Sums the reward tiers from startIndex up to, but not including, endIndex into
    /// _facebookIncentiveRewards, replacing any earlier totals.
    /// </summary>
    public void DetermineInviteRewards(int startIndex,int endIndex)
    {
		_facebookIncentiveRewards.Clear();
		IncentiveInviteConfig incentiveRewards = Singleton<TemplateManager>.Instance.GetFirstTemplate<IncentiveInviteConfig>();

		// The clamp bounds endIndex by startIndex and rewardTierCount; with start 1, end 9 and 4
		// tiers, tiers 1 to 3 are summed, and an end below start becomes start, so the loop runs
		// zero times.
		endIndex = Mathf.Clamp(endIndex, startIndex, incentiveRewards.InviterRewards.rewardTierCount);
		
		for(int i = startIndex; i < endIndex; i++)
		{
			switch(i)
			{
				case 0:
					CombineItems(_facebookIncentiveRewards,incentiveRewards.InviterRewards.one);
					break;
				case 1:
					CombineItems(_facebookIncentiveRewards,incentiveRewards.InviterRewards.two);
					break;
				case 2:
					CombineItems(_facebookIncentiveRewards,incentiveRewards.InviterRewards.three);
					break;
				case 3:
					CombineItems(_facebookIncentiveRewards,incentiveRewards.InviterRewards.four);
					break;
				// Only four tiers have fields; any other index, such as a negative start or a tier
				// count above four, is logged and skipped.
				default:
					Debug.LogError("Non-supported reward tier accessed! : " + i);
					break;
			}
		}
    }

	private void CombineItems(Dictionary<EItemTemplateId,int> rewardCollection, List<RewardTemplate> rewardTier)
	{
		for(int i = 0; i < rewardTier.Count; i++)
		{
			EItemTemplateId itemId = (EItemTemplateId)Enum.Parse(typeof(EItemTemplateId), rewardTier[i].item);
			AddOrUpdateRewards(rewardCollection,itemId,rewardTier[i].quantity);
		}
	}

	/// <summary>
	/// Adds incrementValue to the existing total for the key, or inserts it as the key's first
	/// total.
	/// </summary>
	private void AddOrUpdateRewards(Dictionary<EItemTemplateId,int> rewardCollection, EItemTemplateId key, int incrementValue)
	{
		int keyValue;
		if(rewardCollection.TryGetValue(key,out keyValue))
		{
			rewardCollection[key] = keyValue + incrementValue;
		}
		else
		{
			rewardCollection.Add(key,incrementValue);
		}
	}

	/// <summary>
	/// Builds one InventoryItem per dictionary entry and adds them all in a single call tagged with
	/// the FB incentive source.
	/// </summary>
	public void GrantRewardItems(Dictionary<EItemTemplateId,int> rewardCollection)
	{
		List<InventoryItem> itemRewards = new List<InventoryItem>();
		
		foreach(KeyValuePair<EItemTemplateId,int> entry in rewardCollection)
		{
			InventoryItem currentItem = new InventoryItem();
			currentItem.ItemTemplateId = entry.Key;
			currentItem.Quantity = entry.Value;
			itemRewards.Add(currentItem);
		}
		MonoSingleton<InventoryModule>.Instance.AddInventoryItems(itemRewards,EGHBIString.SourceFBIncentive);
	}

	/// <summary>
	/// Returns 0 for an absent item, because TryGetValue writes default(int) on a miss.
	/// </summary>
	public Int32 GetRewardQuantityByItem(Dictionary<EItemTemplateId,int> rewardCollection, EItemTemplateId item)
	{
		int quantity = 0;
		rewardCollection.TryGetValue(item,out quantity);

		return quantity;
	}
}
