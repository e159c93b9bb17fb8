/*
 * Shows one friend-leaderboard row: the name and formatted score from an entry, plus the profile
 * picture of the matching player, who is either the local user or a friend looked up by Facebook
 * id. The picture comes from the player's cache when it is there. Otherwise the row subscribes to
 * that player's load event, asks for a load, and sets the texture when the event fires. The
 * subscription is removed when the row is rebound, when the picture arrives and when the row is
 * destroyed.
 */
using UnityEngine;
using BelmeZa;

public class FriendLeaderboardDisplay : UnityBehaviour
{

	public UITexture m_ProfilePictureTexture;
	public UILabel m_UsernameLabel;
	public UILabel m_ScoreLabel;

	private FacebookPlayer mFacebookPlayer;

	#region Unity MonoBehaviour Functions

	protected override void OnDestroy()
	{
		if (mFacebookPlayer != null)
		{
			mFacebookPlayer.OnProfilePictureLoaded -= OnProfilePictureLoaded;
		}
		m_ProfilePictureTexture.mainTexture = null;
		m_ProfilePictureTexture = null;

		m_UsernameLabel = null;
		m_ScoreLabel = null;
		mFacebookPlayer = null;
		base.OnDestroy();
	}

	#endregion

	public void UpdateContent(FriendLeaderboardEntry aFriendLeaderboardEntry)
	{
		// Detach from the previously shown player first, so a late picture load for that player
		// cannot overwrite this row after it has been rebound.
		if (mFacebookPlayer != null)
		{
			mFacebookPlayer.OnProfilePictureLoaded -= OnProfilePictureLoaded;
		}
		if (aFriendLeaderboardEntry.FacebookId == MonoSingleton<FacebookModule>.Instance.UserFacebookId)
		{
			mFacebookPlayer = MonoSingleton<FacebookModule>.Instance.User;
		}
		else
		{
			mFacebookPlayer = MonoSingleton<FriendModule>.Instance.GetFacebookFriendById(aFriendLeaderboardEntry.FacebookId);
		}

		m_UsernameLabel.text = mFacebookPlayer.FullName;
		m_ScoreLabel.text = LocalizationUtil.Format(aFriendLeaderboardEntry.Score);
		

		if (mFacebookPlayer.CachedProfilePicture != null)
		{
			m_ProfilePictureTexture.mainTexture = mFacebookPlayer.CachedProfilePicture;
		}
		else
		{
			// Subscribe before requesting the load so that a load which completes straight away
			// still reaches the handler.
			mFacebookPlayer.OnProfilePictureLoaded += OnProfilePictureLoaded;	
			mFacebookPlayer.LoadProfilePicture();
		}		
	}

	private void OnProfilePictureLoaded(FacebookPlayer aFriend)
	{
		aFriend.OnProfilePictureLoaded -= OnProfilePictureLoaded;
		m_ProfilePictureTexture.mainTexture = aFriend.CachedProfilePicture;
	}
}
