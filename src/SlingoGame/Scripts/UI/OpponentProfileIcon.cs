/*
 * Profile icon for another player that adds a friend star. After each SetData it shows a
 * Facebook-friend icon, a full star for a followed player, or an empty star. Its button follows
 * the player, or unfollows after a confirmation popup, through FriendModule. Each request
 * subscribes a handler just before the call, and the handler unsubscribes when the response
 * arrives. On success the module's friend lists are updated and the star refreshed.
 */
using System;
using UnityEngine;
using BelmeZa;

public class OpponentProfileIcon : ProfileIcon
{
	[SerializeField]
	private Animator mFriendIconAnimation;

	[SerializeField]
	private UISprite mFriendIconEmpty;

	[SerializeField]
	private UISprite mFriendIconFull;

	[SerializeField]
	private UISprite mFriendIconFacebook;

	[SerializeField]
	private SlingoUIButton mFriendIconButton;
	private bool mIsFollowing;

	/// <summary>
	/// All four star visuals start hidden until a SetData call picks one.
	/// </summary>
	private void Awake()
	{
		mFriendIconEmpty.gameObject.SetActive(false);
		mFriendIconFacebook.gameObject.SetActive(false);
		mFriendIconAnimation.gameObject.SetActive(false);
		mFriendIconFull.gameObject.SetActive(false);
	}

	private void OnDestroy()
	{
		UnregisterEventListeners();
	}

	/// <summary>
	/// Removing handlers that were never added has no effect, so this can be called at any time.
	/// </summary>
	public void UnregisterEventListeners()
	{
		if (this.mFriendIconButton != null)
		{
			UIEventListener uIEventListener = UIEventListener.Get(this.mFriendIconButton.gameObject);
			if (uIEventListener != null)
			{
				uIEventListener.onClick -= new UIEventListener.VoidDelegate(this.OnFriendButtonClicked);
			}
		}
		MonoSingleton<FriendModule>.Instance.OnPlayerFollowed -= new Action<EFriendErrorCode>(this.OnPlayerFollowed);
		MonoSingleton<FriendModule>.Instance.OnPlayerUnfollowed -= new Action<EFriendErrorCode>(this.OnPlayerUnfollowed);
	}

	public void TriggerFriendAction()
	{
		// The click handler does not read its GameObject argument, so this acts like a button
		// press.
		this.OnFriendButtonClicked(base.gameObject);
	}

	/// <summary>
	/// The base overloads call each other virtually, so the other overrides pass through this one.
	/// For example, SetData(player, level, opponent) runs CheckForSettingFriendIcon three times,
	/// once per level.
	/// </summary>
	public override void SetData(long aId, int aLevel, string aName, int aXp, bool forceGeneric = false)
	{
		base.SetData(aId, aLevel, aName, aXp, forceGeneric);
		this.CheckForSettingFriendIcon();
	}

	public override void SetData(AbstractPlayer aPlayer, int aLevel, bool forceGeneric = false)
	{
		base.SetData(aPlayer, aLevel, forceGeneric);
		this.CheckForSettingFriendIcon();
	}

	public override void SetData(AbstractPlayer aPlayer, int aLevel, IOpponent aOpponent)
	{
		base.SetData(aPlayer, aLevel, aOpponent);
		this.CheckForSettingFriendIcon();
	}

	public override void SetData(int aLevel, IOpponent aOpponent, int aXp)
	{
		base.SetData(aLevel, aOpponent, aXp);
		this.CheckForSettingFriendIcon();
	}

	private void CheckForSettingFriendIcon()
	{
		// The signed-in user's own icon gets no star.
		if (this.mUserId == MonoSingleton<AuthenticationModule>.Instance.UserDatabaseId)
		{
			return;
		}
		// Stars appear for human opponents or whenever mPlayer is set, including a player left
		// from an earlier SetData.
		if ((this.mOpponent != null && this.mOpponent is HumanOpponent) || this.mPlayer != null)
		{
			this.SetFriendIcon();
		}
	}

	private void SetFriendIcon()
	{
		// Resets every visual and the flag first, since SetData can run many times on one icon.
		this.mFriendIconEmpty.gameObject.SetActive(false);
		this.mFriendIconFacebook.gameObject.SetActive(false);
		this.mFriendIconAnimation.gameObject.SetActive(false);
		this.mFriendIconFull.gameObject.SetActive(false);
		this.mIsFollowing = false;
		bool isFacebookFriend = false;
		// The Facebook id comes from the opponent when it is a Facebook player, otherwise from the
		// FacebookPlayer object.
		if (this.mOpponent != null && this.mOpponent.IsFacebookPlayer || this.mPlayer is FacebookPlayer)
		{
			string aUniqueUserId = (this.mOpponent != null && this.mOpponent.IsFacebookPlayer) ? ((HumanOpponent)this.mOpponent).FacebookId : ((FacebookPlayer)this.mPlayer).FacebookUniqueId;
			isFacebookFriend = MonoSingleton<FriendModule>.Instance.IsFacebookFriend(aUniqueUserId);
			if (isFacebookFriend)
			{
				this.mFriendIconFacebook.gameObject.SetActive(true);
				this.mIsFollowing = true;
			}
		}
		// Removing before adding keeps exactly one click handler however many times this runs.
		UIEventListener.Get(this.mFriendIconButton.gameObject).onClick -= new UIEventListener.VoidDelegate(this.OnFriendButtonClicked);
		UIEventListener.Get(this.mFriendIconButton.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnFriendButtonClicked);
		// Only the Facebook-friend branch sets mIsFollowing here, so clicks treat other players as
		// not followed until UpdateFriendIcon refreshes the flag.
		if (!this.mIsFollowing)
		{
			if (MonoSingleton<FriendModule>.Instance.IsFriend(this.mUserId.ToString()))
			{
				this.mFriendIconFull.gameObject.SetActive(true);
			}
			else
			{
				this.mFriendIconEmpty.gameObject.SetActive(true);
			}
		}
	}

	private void UpdateFriendIcon()
	{
		// Runs after a successful follow or unfollow; a followed player gets the star animation
		// rather than the full sprite.
		this.mIsFollowing = MonoSingleton<FriendModule>.Instance.IsFriend(this.mUserId.ToString());
		if (this.mIsFollowing)
		{
			this.mFriendIconAnimation.gameObject.SetActive(true);
			this.mFriendIconEmpty.gameObject.SetActive(false);
			this.mFriendIconAnimation.Play("AvatarStarFullAnim");
		}
		else
		{
			this.mFriendIconAnimation.gameObject.SetActive(false);
			this.mFriendIconFull.gameObject.SetActive(false);
			this.mFriendIconEmpty.gameObject.SetActive(true);
		}
	}

	private void OnFriendButtonClicked(GameObject aButton)
	{
		// Subscribes right before each follow request; OnPlayerFollowed unsubscribes whatever the
		// result.
		if (!this.mIsFollowing)
		{
			MonoSingleton<FriendModule>.Instance.OnPlayerFollowed += new Action<EFriendErrorCode>(this.OnPlayerFollowed);
			MonoSingleton<FriendModule>.Instance.FollowPlayer(this.mUserId.ToString());
		}
		else
		{
			// Unfollowing needs confirmation; the request is only sent when the popup closes with
			// Okay.
			ConfirmationPopupData confirmationPopupData = new ConfirmationPopupData();
			confirmationPopupData.TitleLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_TITLE_WARNING);
			confirmationPopupData.MessageLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_LABEL_UNFOLLOWUSER);
			confirmationPopupData.ButtonCancelLocalizationId = EGeneralStringId.GetLocalizationId(EGeneralStringId.GENERAL_CANCEL);
			confirmationPopupData.ButtonOkayLocalizationId = EGeneralStringId.GetLocalizationId(EGeneralStringId.GENERAL_OK);
			confirmationPopupData.PopupClosedCallback = new Action<EPopupResult>(this.OnUnfollowPlayerPopupClosed);
			MonoSingleton<PopupManager>.Instance.ShowPopup(confirmationPopupData);
		}
	}

	private void OnPlayerFollowed(EFriendErrorCode aFriendResponse)
	{
		if (aFriendResponse == EFriendErrorCode.Success)
		{
			// Facebook players and others go into different FriendModule lists, and unfollowing
			// uses the same split.
			if (this.mPlayer != null && this.mPlayer is FacebookPlayer)
			{
				MonoSingleton<FriendModule>.Instance.AddRandomFacebookPlayer((FacebookPlayer)this.mPlayer);
			}
			else
			{
				MonoSingleton<FriendModule>.Instance.AddRandomPlayerToFriendList(this.mName, this.mUserId, this.mXp);
			}
			this.UpdateFriendIcon();
		}
		// Unsubscribes on failure too, so one click yields one handled response.
		MonoSingleton<FriendModule>.Instance.OnPlayerFollowed -= new Action<EFriendErrorCode>(this.OnPlayerFollowed);
	}

	private void OnPlayerUnfollowed(EFriendErrorCode aFriendResponse)
	{
		if (aFriendResponse == EFriendErrorCode.Success)
		{
			if (this.mPlayer != null && this.mPlayer is FacebookPlayer)
			{
				MonoSingleton<FriendModule>.Instance.RemoveRandomFacebookPlayer((FacebookPlayer)this.mPlayer);
			}
			else
			{
				MonoSingleton<FriendModule>.Instance.RemoveRandomEmailPlayer(this.mUserId);
			}
			this.UpdateFriendIcon();
		}
		MonoSingleton<FriendModule>.Instance.OnPlayerUnfollowed -= new Action<EFriendErrorCode>(this.OnPlayerUnfollowed);
	}

	private void OnUnfollowPlayerPopupClosed(EPopupResult aResult)
	{
		if (aResult == EPopupResult.Okay)
		{
			MonoSingleton<FriendModule>.Instance.OnPlayerUnfollowed += new Action<EFriendErrorCode>(this.OnPlayerUnfollowed);
			MonoSingleton<FriendModule>.Instance.UnfollowPlayer(this.mUserId.ToString());
		}
	}
}
