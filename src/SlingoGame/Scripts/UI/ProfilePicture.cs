/*
 * Displays a level label and a profile picture chosen from the arguments. A Facebook id loads that
 * player's picture through FacebookModule's cache. Otherwise a nonzero user id selects a
 * configured per-user picture, and zero selects the default one.
 */
using System;
using UnityEngine;
using BelmeZa;

public class ProfilePicture : MonoBehaviour, IDestroyable
{
	public UILabel m_LevelLabel;

	public UITexture m_ProfilePictureTexture;
	private FacebookPlayer m_User;

	public void Destroy()
	{
		this.m_LevelLabel = null;
		this.m_ProfilePictureTexture = null;
		if (this.m_User != null)
		{
			// Unsubscribing stops a pending load from writing to the texture after its reference
			// is cleared.
			this.m_User.OnProfilePictureLoaded -= new Action<FacebookPlayer>(this.OnProfilePictureLoaded);
		}
	}

	public void Display(string aFacebookId = "", long aUserId = 0L, string aLevel = "")
	{
		this.LoadProfilePicture(aFacebookId, aUserId);
		this.m_LevelLabel.text = aLevel;
	}

	private void LoadProfilePicture(string aFbUserId, long aUserId)
	{
		if (string.IsNullOrEmpty(aFbUserId))
		{
			RData aRData;
			if (aUserId == 0L)
			{
				aRData = ScriptableConfiguration<ProfileGameConfiguration>.Instance.GetDefaultPictureRData();
			}
			else
			{
				aRData = ScriptableConfiguration<ProfileGameConfiguration>.Instance.GetNonFacebookPictureRData(aUserId);
			}
			this.m_ProfilePictureTexture.mainTexture = (aRData.target as Texture);
		}
		else
		{
			this.m_User = MonoSingleton<FacebookModule>.Instance.CacheFacebookPlayer(aFbUserId, string.Empty, string.Empty);
			// A cached picture is used at once; otherwise the texture is set when
			// OnProfilePictureLoaded fires.
			if (this.m_User.CachedProfilePicture != null)
			{
				this.m_ProfilePictureTexture.mainTexture = this.m_User.CachedProfilePicture;
			}
			else
			{
				this.m_User.OnProfilePictureLoaded += new Action<FacebookPlayer>(this.OnProfilePictureLoaded);
				this.m_User.LoadProfilePicture();
			}
		}
	}

	private void OnProfilePictureLoaded(FacebookPlayer aPlayer)
	{
		// One-shot: the handler removes itself before applying the picture.
		aPlayer.OnProfilePictureLoaded -= new Action<FacebookPlayer>(this.OnProfilePictureLoaded);
		this.m_ProfilePictureTexture.mainTexture = aPlayer.CachedProfilePicture;
	}

	public void setLevel(string aLevel)
	{
		this.m_LevelLabel.text = aLevel;
	}
}
