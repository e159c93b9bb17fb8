/*
 * A player known by a Facebook id who can fetch and keep a profile picture. LoadProfilePicture
 * runs one download coroutine at a time on the AppManager. The result goes through
 * CacheProfilePicture, and then OnProfilePictureLoaded fires, even when a default picture was put
 * in its place. FromAPIResult builds a player from a Graph response dictionary.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class FacebookPlayer : AbstractPlayer
{
    //CONSTANTS
    private const string  PICTURE_PROFILE_API_URL       = "https://graph.facebook.com/{0}/picture?width=200&height=200";

    //FIELDS
    protected string          mFacebookUniqueId;
    protected Texture2D       mCachedProfilePicture;
    /// <summary>
    /// True while the cached texture is the shared default from configuration rather than a
    /// downloaded picture.
    /// </summary>
    protected bool            mIsDefaultProfilePicture;
    private bool              mIsPictureProfileLoading;

    private bool              mIsFriend;


    //CONSTRUCTOR
    public FacebookPlayer(string aFacebookUniqueId)
    {
        mFacebookUniqueId = aFacebookUniqueId;
    }


    //EVENTS
    public event Action<FacebookPlayer> OnProfilePictureLoaded;


    //PROPERTIES
    public string FacebookUniqueId 
    {
        get { return mFacebookUniqueId; }
    }

    public bool IsFacebookFriend
    {
        get { return mIsFriend; } 
        set { mIsFriend = value; }
    }

    public Texture2D CachedProfilePicture
    {
        get{ return mCachedProfilePicture; }
    }

    public void LoadProfilePicture()
    {
        if(mIsPictureProfileLoading)
        {
            return;
        }

        mIsPictureProfileLoading = true;
        BelmeZa.MonoSingleton<AppManager>.Instance.StartCoroutine(LoadProfilePictureCoroutine());
    }

    public void ClearCachedProfilePicture()
    {
        mCachedProfilePicture = null;
    }

    private IEnumerator LoadProfilePictureCoroutine()
    {
        string url = string.Format(PICTURE_PROFILE_API_URL, mFacebookUniqueId);

        WWW loader = new WWW(url);

        yield return loader;

        // Cleared before caching, so a call made during the wait below can start a new download.
        mIsPictureProfileLoading = false;

        CacheProfilePicture(loader);

        RaiseProfilePictureLoaded();

        if(mIsDefaultProfilePicture)
        {
            //Picture of facebook is not already loaded if mIsDefaultProfilePicture = true, so we have to try later to get the good one.
            yield return new WaitForSeconds(5);

            // Dropping the default and clearing the flag make the next download get a fresh
            // texture instead of writing into the configuration's shared one.
            ClearCachedProfilePicture();
            mIsDefaultProfilePicture = false;
        }
    }

    private void CacheProfilePicture(WWW aWWW)
    {
        Texture2D texture = aWWW.texture;

        // An image 8 pixels wide or less is treated as no usable picture and is replaced by the
        // configured default.
        if(texture.width > 8)
        {
            // A new texture is made when none exists or when the current one is the shared
            // default, so a download never writes into the default asset; LoadImageIntoTexture
            // resizes the texture from 128 by 128 to the image's size.
            if(mCachedProfilePicture == null || mIsDefaultProfilePicture)  
            {
                mCachedProfilePicture = new Texture2D(128, 128, TextureFormat.ARGB32, false);
                mIsDefaultProfilePicture = false;
            }

            aWWW.LoadImageIntoTexture(mCachedProfilePicture);
        }
        else
        {
            mIsDefaultProfilePicture = true;
            mCachedProfilePicture = ScriptableConfiguration<ProfileGameConfiguration>.Instance.GetDefaultPictureRData().target as Texture2D;
        }
    }

    private void RaiseProfilePictureLoaded()
    {
        if(OnProfilePictureLoaded != null)
        {
            OnProfilePictureLoaded(this);
        }
    }
        
    public override string ToString()
    {
        return string.Format("[FacebookPlayer FullName={0}, Id={1}]", mFullName, mFacebookUniqueId);
    }


    #region STATIC METHODS
    public static FacebookPlayer FromAPIResult(object aFriendEntry)
    {
        Dictionary<string, object> dict = aFriendEntry as Dictionary<string, object>;

        if(dict == null)
        {
            throw new FormatException("Invalid Facebook Friend data ('" + aFriendEntry + "').");
        }

        // The id and name keys must exist and hold strings, or the lookup or the cast throws.
        var player = new FacebookPlayer((string) dict["id"]);
        player.SetName((string) dict["first_name"], (string) dict["last_name"]);

        return player;
    }
    #endregion
}
