/*
 * Drives the lobby screen. It switches between a first-play tutorial layout and the default
 * layout, and between the Facebook login prompt and the friend-invite strip. It also plays the
 * reward animations for a Facebook login and for accepted invites. Start applies the initial
 * state, and SetScreenState re-applies it on later changes. RegisterEvents hooks buttons to
 * LobbyController and hooks the controller and AppManager events to the reward coroutines. Those
 * coroutines fill the invite slots, ask the controller to compute and grant rewards, then count
 * the displayed amount up. The controller's displayedFriends list is shared state: the routines
 * fill it and clear it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BelmeZa;

[RequireComponent(typeof(LobbyController))]
public class LobbyView : BaseGameView
{
	[Header("State Containers")]
	[SerializeField] private GameObject _tutorialGameplay = null;
    [SerializeField] private GameObject _defaultGameplay = null;
    [SerializeField] private GameObject _loginContainer = null;
    [SerializeField] private GameObject _inviteContainer = null;

    [Header("Tutorial Elements")]
    [SerializeField] private UILabel _tutorialDescriptionLabel = null;
	[SerializeField] private UITexture _charactersTexture = null;
    [SerializeField] private LabelButton _tutorialMatchButton = null;

	[Header("Default Elements")]
    [SerializeField] private UILabel _facebookLoginLabel = null;
    [SerializeField] private LabelButton _facebookLoginButton = null;
    [SerializeField] private UILabel _facebookLoginRewardAmount = null;
    [SerializeField] private UILabel _facebookInviteRewardAmount = null;
    /// <summary>
    /// One InviteBox per friend slot. The slot count decides how many accepted invites make up one
    /// reward batch.
    /// </summary>
    [SerializeField] private List<InviteBox> _invitedFriendsDisplay = new List<InviteBox>();
    [SerializeField] private UILabel _friendInviteLabel = null;
    [SerializeField] private LabelButton _friendInviteButton = null;
    [SerializeField] private UILabel _friendDescriptionLabel = null;
    [SerializeField] private LabelButton _friendChallengeButton = null;
    [SerializeField] private UILabel _randomDescriptionLabel = null;
    [SerializeField] private LabelButton _randomChallengeButton = null;

    [Header("Animations")]
    [SerializeField] private List<Transform> _gift = new List<Transform>();
    [SerializeField] private List<GameObject> _rewardParents = null;
	[SerializeField] private List<Animator> _rewardAnims = null;
	[SerializeField] private List<Animator> _giftAnim = new List<Animator> ();
	[SerializeField] private List<string> _rewardAnimationNames = null; 

	[Header("General")]
	public RData m_CharactersRData;
	private float _checkmarkTimeDelay = 0.3f; 
	private string _rewardAnimationName = null;
	/// <summary>
	/// Appended to the current reward animation name to pick its exit state, so a state named "X"
	/// needs a matching "XOut".
	/// </summary>
	private readonly string _claimed = "Out";
    /// <summary>
    /// Starts as DEFAULT. SetScreenState therefore does nothing for DEFAULT until the state has
    /// been changed, and Start applies this starting value directly.
    /// </summary>
    private ELobbyScreenState mScreenState = ELobbyScreenState.DEFAULT;

    protected override void Destroy()
    {
        if (_charactersTexture != null)
        {
            _charactersTexture.mainTexture = null;
        }
    }

    protected void Start()
	{
        // The converted data is used to set the texture, and then it is disposed. Only the texture
        // reference stays on the UITexture, and Destroy clears it.
        m_CharactersRData = NGUIRetinaManager.ConvertRDataToCurrenDef(m_CharactersRData);
        if (_charactersTexture != null)
        {
            _charactersTexture.mainTexture = m_CharactersRData.target as Texture;
        }
        m_CharactersRData.Dispose();

		SetButtonStates(); 
        UpdateTutorialView();
        _randomChallengeButton.GetComponent<SlingoUIButton>().SetCustomClickSoundId(ESoundId.ClickMatch);
        _tutorialMatchButton.GetComponent<SlingoUIButton>().SetCustomClickSoundId(ESoundId.ClickMatch); 
        foreach(Transform gift in _gift)
        {
            gift.gameObject.SetActive(false);
        }          
    }

    /// <summary>
    /// Redraws layout, text and HUD only when the state actually changes.
    /// </summary>
    public void SetScreenState(ELobbyScreenState state)
    {
        if (mScreenState != state)
        {
            mScreenState = state;
            StateChanged();
        }
    }

    private LobbyController TypedController
    {
		get
        {
            return this.mController as LobbyController;
        }
    }

	protected override void Localize()
	{
        LocalizeComponentsByState();
        _tutorialDescriptionLabel.text = ELobbyStringId.GetString(ELobbyStringId.LOBBY_LABEL_FIRSTPLAY);
        _facebookLoginLabel.text = ELobbyStringId.GetString(ELobbyStringId.LOBBY_FACEBOOK_LOGIN_PROMPT);
        _friendInviteLabel.text = ELobbyStringId.GetString(ELobbyStringId.LOBBY_FRIEND_INVITE_PROMPT);
        _randomChallengeButton.Label.text = ELobbyStringId.GetString(ELobbyStringId.LOBBY_BUTTON_RANDOM);
        _tutorialMatchButton.Label.text = ELobbyStringId.GetString(ELobbyStringId.LOBBY_BUTTON_RANDOM);
        // Shows the RINGO quantity from the login rewards as a static figure. The invite amount
        // label starts empty because the counter animation writes to it.
        _facebookLoginRewardAmount.text = TypedController.GetRewardQuantityByItem(TypedController.FacebookLoginRewards,EItemTemplateId.RINGO).ToString();
        _facebookInviteRewardAmount.text = string.Empty;
	}

	public override void OnModelInitialized(BaseModel model)
    { 
          this.UpdateFacebookButtons(model as LobbyModel);
	}

	public override void OnModelReady(BaseModel model)
    { 
		this.SetFriendButtonBehavior(model as LobbyModel);
	}

	public override void OnModelUpdated(BaseModel model)
    { 
          this.UpdateFacebookButtons(model as LobbyModel);
	}

	protected override void OnStart()
	{
	}

	private void SetFriendButtonBehavior(LobbyModel aModel)
	{
        UIEventListener.Get(this._friendChallengeButton.gameObject).onClick += this.TypedController.OnPlayFacebookFriendButtonClicked;
	}

	/// <summary>
	/// The login and invite elements are toggled as exact opposites, so only one of the two prompts
	/// is visible at a time.
	/// </summary>
	private void UpdateFacebookButtons(LobbyModel model)
	{
        bool isFacebookLinked = model.IsLoggedInUsingFacebook;

        // If logged into facebook, show invite
        _inviteContainer.SetActive(isFacebookLinked);
        _friendInviteButton.gameObject.SetActive(isFacebookLinked);
        _friendInviteLabel.gameObject.SetActive(isFacebookLinked);

        // If not logged into facebook, show login
        _loginContainer.SetActive(!isFacebookLinked);
        _facebookLoginButton.gameObject.SetActive(!isFacebookLinked);
        _facebookLoginLabel.gameObject.SetActive(!isFacebookLinked);
	}

    private void RewardPlayerIncenvitizedInvite()
    {
        StartCoroutine(DisplayFriendsRewardRoutine());
    }

    private void RewardPlayerFacebookLogin()
    {
        StartCoroutine(DisplayLoginRewardsRoutine(0));
    }

    /// <summary>
    /// Fills the friend slots in two passes. Previously rewarded ids come first and are shown
    /// checked, and startIndex ends just after them. Accepted invites fill the remaining slots
    /// unchecked. When the last slot fills, that batch is rewarded, the slots restart at 0, and any
    /// partial batch left at the end gets rewarded through HandleRolloverCase. Example with 3
    /// slots, previous [a] and accepted [b,c,d]: a goes to slot 0, and b and c fill slots 1 and 2,
    /// so rewards run for range 1..3. Then d goes to slot 0, slots 1 and 2 get placeholders, and
    /// HandleRolloverCase(0,1) runs.
    /// </summary>
    private IEnumerator DisplayFriendsRewardRoutine()
    {        
        int index = 0;
        int startIndex = 0;

        List<string> invitedFriendsList = TypedController.previouslyRewardedFBIds;   
        foreach (string friendID in invitedFriendsList)
        {
            // Empty ids are skipped without using a slot. Ids beyond the slot count are dropped in
            // this pass.
            if (!string.IsNullOrEmpty(friendID) && index < _invitedFriendsDisplay.Count)
            {
                FacebookPlayer facebookId = new FacebookPlayer(friendID);
                _invitedFriendsDisplay[index].Icon.SetData(facebookId, facebookId.Level, false);
                _invitedFriendsDisplay[index].Check.SetActive(true);
                TypedController.displayedFriends.Add(friendID);
                index++;
                startIndex = index; //if we have added previously rewarded friends, adjust startIndex to account for previously rewarded faceIDs
            }
        }

        invitedFriendsList = TypedController.acceptedFBInviteIds;
        foreach (string friend in invitedFriendsList)
        {
            if (!string.IsNullOrEmpty(friend) && index < _invitedFriendsDisplay.Count)
            {
                FacebookPlayer fbFriend = new FacebookPlayer(friend);
                _invitedFriendsDisplay[index].Icon.SetData( fbFriend, fbFriend.Level, false);
                _invitedFriendsDisplay[index].Check.SetActive(false);
                TypedController.displayedFriends.Add(friend);
                index++;

                if (index >= _invitedFriendsDisplay.Count)
                {
                    TypedController.DetermineInviteRewards(startIndex, index);
                    yield return StartCoroutine(CompleteRewardProcess(startIndex, index,ESoundId.FBFriendInvitedReward));
                    yield return StartCoroutine(SetChecks(true, startIndex, index, _checkmarkTimeDelay));
                    TypedController.GrantRewardItems(TypedController.FacebookIncentiveRewards);
                    // Only newly accepted friends are marked as rewarded. The removal request
                    // below still covers every displayed id, previous ones included.
                    List<string> displayedFriendList = TypedController.displayedFriends.Except(TypedController.previouslyRewardedFBIds).ToList();
                    TypedController.MarkFriendAsRewardedRequest(displayedFriendList);
                    TypedController.RemovalRequest(TypedController.displayedFriends);
                    // Leaves the full batch on screen for two seconds before the slots get reused.
                    yield return new WaitForSeconds(2.0f);
                    TypedController.displayedFriends.Clear();
                    index = 0;
                    startIndex = index;
                }
            }
        }

        // Unused slots are given the default placeholder and are left unchecked.
        EmailPlayer facebookDefaultFriend = new EmailPlayer();
        for (int i = index; i < _invitedFriendsDisplay.Count; i++)
        {
            _invitedFriendsDisplay[i].Icon.SetData(facebookDefaultFriend, 0, true);
            _invitedFriendsDisplay[i].Check.SetActive(false);
        }

        // A difference means some accepted friends were placed after the last full batch, or that
        // no full batch formed at all.
        if (startIndex != index)
        {
            yield return StartCoroutine(HandleRolloverCase(startIndex, index));
        }
    }

    /// <summary>
    /// Rewards the slots from startIndex to endIndex the same way a full batch is rewarded. Here
    /// the whole displayedFriends list is passed for marking, and no removal request or clear
    /// follows.
    /// </summary>
    private IEnumerator HandleRolloverCase(int startIndex, int endIndex)
    {
        TypedController.DetermineInviteRewards(startIndex, endIndex); 
        yield return StartCoroutine(CompleteRewardProcess(startIndex, endIndex,ESoundId.FBFriendInvitedReward));
        yield return StartCoroutine(SetChecks(true, startIndex, endIndex, _checkmarkTimeDelay));
        TypedController.GrantRewardItems(TypedController.FacebookIncentiveRewards);
        TypedController.MarkFriendAsRewardedRequest(TypedController.displayedFriends);
    }

	private IEnumerator DisplayLoginRewardsRoutine(int startIndex)
	{        
        // The login reward always uses slot 0's gift, animator and animation name, because it
        // passes the range 0..1.
        yield return StartCoroutine(CompleteRewardProcess(startIndex, startIndex + 1, ESoundId.FBLoginReward,true));
	}

    /// <summary>
    /// Reveals the gift for the batch's last slot, plays the sound, then runs the coin animation on
    /// that slot's animator. The reward parent is hidden again only after the whole animation
    /// coroutine finishes.
    /// </summary>
    private IEnumerator CompleteRewardProcess(int startIndex, int endIndex,ESoundId sound, bool isLoginSource = false)
    {
		_gift [endIndex - 1].gameObject.SetActive (true);
		_giftAnim [endIndex - 1].SetBool ("claim",true);
        BelmeZa.MonoSingleton<AudioManager>.Instance.PlaySound(sound);
        _rewardParents[endIndex - 1].SetActive(true);
        _rewardAnims[endIndex - 1].enabled = true;
		_rewardAnimationName = _rewardAnimationNames [endIndex - 1];			
		yield return StartCoroutine(DisplayCoinAnimation(startIndex, _rewardAnims[endIndex - 1],isLoginSource));
        _rewardParents[endIndex - 1].SetActive(false);
    }

	/// <summary>
	/// The length is read from layer 0 right after Play and is used as the counter's duration.
	/// After counting, every gift is hidden and the label is cleared. The matching exit animation
	/// then plays.
	/// </summary>
	private IEnumerator DisplayCoinAnimation(int startIndex, Animator anim,bool isLoginSource)
    {      	
		anim.Play (_rewardAnimationName);
        float length = anim.GetCurrentAnimatorStateInfo(0).length;
        yield return StartCoroutine(IncrementCurrencyDisplay(length, isLoginSource,3.0f));
        yield return new WaitForSeconds(1.0f);

		foreach(Transform gift in _gift)
        {
            gift.gameObject.SetActive(false);
        }

		_rewardAnimationName = _rewardAnimationName + _claimed;
		_facebookInviteRewardAmount.text = string.Empty;
		anim.Play (_rewardAnimationName);
		yield return new WaitForSeconds (1.0f);		        
    }

	/// <summary>
	/// Counts the label from 0 up to the RINGO reward quantity. increment is sized so the target is
	/// reached after about a quarter of the frames. For example, max = 100, duration = 2s and
	/// deltaTime = 0.016 give 2 / 0.064 = 31.25 steps, which is 3.2 per frame, so the clamp holds
	/// the value at 100 for the rest of the loop.
	/// </summary>
	private IEnumerator IncrementCurrencyDisplay(float duration, bool isLoginSource, float startDelay)
    {
        int max = 0;
        float current = 0.0f;
        float increment = 0.0f;
        int speed = 4;
        max = isLoginSource ? TypedController.GetRewardQuantityByItem(TypedController.FacebookLoginRewards,EItemTemplateId.RINGO) : TypedController.GetRewardQuantityByItem(TypedController.FacebookIncentiveRewards, EItemTemplateId.RINGO);
        increment = (float)max / (duration / (Time.deltaTime * speed));

        // The delay is skipped when the clip is no longer than startDelay. In that case counting
        // starts at once and uses the full length.
        if (duration > startDelay)
        {
            yield return new WaitForSeconds(startDelay);
            duration -= startDelay;
        }

		while (duration > 0.0f)
        {
            current += increment;
            current = Mathf.Clamp(current, 0.0f, max);
			_facebookInviteRewardAmount.text = current.ToString("N0");     	
			duration -= Time.deltaTime;
            yield return new WaitForSeconds(Time.deltaTime);
        }
		
		// Sets the exact final figure, even when the loop stopped short of max or never ran.
		_facebookInviteRewardAmount.text = max.ToString("N0");
	}

	/// <summary>
	/// Waits the delay before each slot, so checks appear one after another. Two slots at 0.3s take
	/// 0.6s in total.
	/// </summary>
	private IEnumerator SetChecks(bool isActive, int startIndex, int endIndex, float delay = 0.0f)
	{
		for(int i = startIndex;i < endIndex;i++)
		{
			yield return new WaitForSeconds(delay);
			_invitedFriendsDisplay[i].Check.SetActive(isActive);
		}

		yield return null;
	}

    private void StateChanged()
    {
        UpdateTutorialView();
        LocalizeComponentsByState();
        SetButtonStates();
    }

    /// <summary>
    /// Any state other than FIRST_PLAY shows the default layout.
    /// </summary>
    private void UpdateTutorialView()
	{
        switch (mScreenState)
        {
            case ELobbyScreenState.FIRST_PLAY:
                {
                    _tutorialGameplay.SetActive(true);
                    _defaultGameplay.SetActive(false);
                    break;
                }
            case ELobbyScreenState.DEFAULT:
            default:
                {
                    _tutorialGameplay.SetActive(false);
                    _defaultGameplay.SetActive(true);
                    break;
                }
        }
    }

    private void LocalizeComponentsByState()
    {
        if (mScreenState == ELobbyScreenState.DEFAULT)
        {
            _friendDescriptionLabel.text = ELobbyStringId.GetString(ELobbyStringId.LOBBY_LABEL_TYPEOFGAME);
            _friendChallengeButton.Label.text = ELobbyStringId.GetString(ELobbyStringId.LOBBY_BUTTON_FRIEND);
            // The characters texture shows only outside the DEFAULT state, and it stays hidden
            // once hidden here.
            _charactersTexture.gameObject.SetActive(false);
        }
        else
        {
            _friendDescriptionLabel.text = string.Empty;
        }
    }

	private void SetButtonStates()
	{  
        if (mScreenState == ELobbyScreenState.DEFAULT)
        {
            _friendChallengeButton.GetComponent<SlingoUIButton>().SetCustomClickSoundId (ESoundId.ClickMatch);
            this.InstantiateDefaultHUD(this.TypedController.OnBackButtonClicked,ELobbyStringId.GetString(ELobbyStringId.LOBBY_TITLE_MATCHSELECTION));
        }
        else
        {
            // Outside DEFAULT, the friend challenge button is hidden and the HUD has no back
            // handler and no contextual button.
            _friendChallengeButton.gameObject.SetActive(false);
            HUDOptions hudOptions = new HUDOptions(null, ELobbyStringId.GetString(ELobbyStringId.LOBBY_TITLE_MATCHSELECTION), HUDOptions.EContextualButtonType.None);
            this.InstantiateDefaultHUD(hudOptions);
        }
    }
        
	protected override void RegisterEvents()
    {
        // The friend challenge click is not registered here. SetFriendButtonBehavior adds it once
        // the model is ready, and UnregisterEvents removes it.
        this.TypedController.FacebookInviteesReady += this.RewardPlayerIncenvitizedInvite;
        MonoSingleton<AppManager>.Instance.FacebookMergeComplete += RewardPlayerFacebookLogin;
        UIEventListener.Get(this._tutorialMatchButton.gameObject).onClick += TypedController.OnPlayRandomButtonClicked;
        UIEventListener.Get(this._randomChallengeButton.gameObject).onClick += TypedController.OnPlayRandomButtonClicked;

        if (this._facebookLoginButton != null)
        {
            UIEventListener.Get(this._facebookLoginButton.gameObject).onClick += this.TypedController.OnLinkToFacebookButtonClicked;
        }

        if (this._friendInviteButton != null)
        {
            UIEventListener.Get(this._friendInviteButton.gameObject).onClick += this.TypedController.OnFriendInviteButtonClicked;
        }
    }

    protected override void UnregisterEvents()
    {       
        this.TypedController.FacebookInviteesReady -= this.RewardPlayerIncenvitizedInvite;
        MonoSingleton<AppManager>.Instance.FacebookMergeComplete -= RewardPlayerFacebookLogin;
        UIEventListener.Get(this._tutorialMatchButton.gameObject).onClick -= TypedController.OnPlayRandomButtonClicked;

        if (this._friendChallengeButton != null)
        {
            UIEventListener.Get(this._friendChallengeButton.gameObject).onClick -= this.TypedController.OnPlayFacebookFriendButtonClicked;
        }

        if (this._randomChallengeButton != null)
        {
            UIEventListener.Get(this._randomChallengeButton.gameObject).onClick -= this.TypedController.OnPlayRandomButtonClicked;
        }

        if (this._facebookLoginButton != null)
        {
            UIEventListener.Get(this._facebookLoginButton.gameObject).onClick -= this.TypedController.OnLinkToFacebookButtonClicked;
        }

        if (this._friendInviteButton != null)
        {
            UIEventListener.Get(this._friendInviteButton.gameObject).onClick -= this.TypedController.OnFriendInviteButtonClicked;
        }
    }
}
