/*
 * Shows a player's level and picture. Every SetData overload ends in the id, level, name and xp
 * form, which stores the identity and picks the picture. Facebook players show a cached picture or
 * subscribe and load one. Otherwise a generic, NPC-type or per-user-id picture comes from
 * ProfileGameConfiguration. Fields an overload does not set keep their earlier values.
 */
using System;
using UnityEngine;
using BelmeZa;

public class ProfileIcon : MonoBehaviour
{
	[SerializeField]
	private UITexture mProfilePictureTexture;

	[SerializeField]
	private UILabel mUserLevelLabel;
	protected AbstractPlayer mPlayer;
	protected IOpponent mOpponent;
	protected long mUserId;
	protected string mName;
	protected int mXp;

	private void OnDestroy()
	{
		if (this.mProfilePictureTexture != null)
		{
			// Clearing mPlayer also makes a late picture callback return without touching the
			// texture.
			this.mProfilePictureTexture.mainTexture = null;
		}
		this.mPlayer = null;
	}

	public virtual void SetData(long aId, int aLevel, string aName, int aXp, bool forceGeneric = false)
	{
		this.mUserId = aId;
		this.mName = aName;
		this.mXp = aXp;
		this.mUserLevelLabel.text = aLevel.ToString();
		this.SetPlayerPicture(forceGeneric);
	}

	public virtual void SetData(AbstractPlayer aPlayer, int aLevel, bool forceGeneric = false)
	{
		// Stored before chaining because SetPlayerPicture reads mPlayer.
		this.mPlayer = aPlayer;
		this.SetData(aPlayer.UniqueId, aLevel, aPlayer.FullName, aPlayer.Experience, forceGeneric);
	}

	public virtual void SetData(AbstractPlayer aPlayer, int aLevel, IOpponent aOpponent)
	{
		this.mOpponent = aOpponent;
		this.SetData(aPlayer, aLevel, false);
	}

	public virtual void SetData(int aLevel, IOpponent aOpponent, int aXp)
	{
		this.mOpponent = aOpponent;
		this.SetData(this.mOpponent.UniqueUserId, aLevel, aOpponent.Username, aXp, false);
	}

	protected virtual void SetPlayerPicture(bool useGeneric)
	{
		// Facebook players ignore useGeneric and always use their own picture.
		if (this.mPlayer is FacebookPlayer)
		{
			FacebookPlayer facebookPlayer = (FacebookPlayer)this.mPlayer;
			if (facebookPlayer.CachedProfilePicture != null)
			{
				this.mProfilePictureTexture.mainTexture = facebookPlayer.CachedProfilePicture;
			}
			else
			{
				facebookPlayer.OnProfilePictureLoaded += new Action<FacebookPlayer>(this.OnUserProfilePictureLoaded);
				facebookPlayer.LoadProfilePicture();
			}
		}
		else if (useGeneric)
		{
			RData defaultPictureRData = ScriptableConfiguration<ProfileGameConfiguration>.Instance.GetDefaultPictureRData();
			this.mProfilePictureTexture.mainTexture = (defaultPictureRData.target as Texture);
		}
		else
		{
			RData aRData;
			if (this.mOpponent is NpcOpponent)
			{
				// NPC pictures are chosen by the integer value of the opponent type.
				aRData = ScriptableConfiguration<ProfileGameConfiguration>.Instance.GetNpcPictureRData(Convert.ToInt32(((NpcOpponent)this.mOpponent).OpponentType));
			}
			else
			{
				aRData = ScriptableConfiguration<ProfileGameConfiguration>.Instance.GetNonFacebookPictureRData(this.mUserId);
			}
			this.mProfilePictureTexture.mainTexture = (aRData.target as Texture);
		}
	}

	private void OnUserProfilePictureLoaded(FacebookPlayer aFacebookPlayer)
	{
		aFacebookPlayer.OnProfilePictureLoaded -= new Action<FacebookPlayer>(this.OnUserProfilePictureLoaded);
		// The icon may have been given another player while the picture loaded; the result is then
		// dropped.
		if (aFacebookPlayer != this.mPlayer)
		{
			return;
		}
		this.mProfilePictureTexture.mainTexture = aFacebookPlayer.CachedProfilePicture;
	}
}
