/*
 * Supplies profile pictures for players without a Facebook picture, for NPCs and as defaults, each
 * in a normal and a small size. Initialize creates empty working lists. PreloadProfilePictures
 * then converts every serialized entry to the current display definition, adds it to the matching
 * working list in the same order and loads all of them in parallel before invoking the callback.
 * The getters read only the working lists and default fields, so they are meant for use after
 * preloading. Most pictures are picked by user id modulo list size, but the large non-Facebook
 * picture first uses a per-device choice stored in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using allalor.common.patterns;
using BelmeZa;
using UnityEngine;

public class ProfileGameConfiguration : ScriptableConfiguration<ProfileGameConfiguration>
{
    public List<RData> m_NonFacebookPictureList; // used when the user has no facebook picture to display
    public List<RData> m_NonFacebookPictureSmallList;
    public List<RData> m_NpcPictureList;
    public List<RData> m_NpcPictureSmallList;
    public RData m_DefaultPicture;
    public RData m_DefaultPictureSmall;

    private ProfileGameConfiguration()
    {
    }

    public override void Initialize()
    {
        mNonFacebookPictureToUseList = new List<RData>();
        mNonFacebookPictureSmallToUseList = new List<RData>();
        mNpcPictureToUseList = new List<RData>();
        mNpcPictureSmallToUseList = new List<RData>();
    }

    #region PRELOAD
    /// <summary>
    /// The coroutine is hosted by AppManager because a ScriptableObject cannot run coroutines.
    /// </summary>
    public void PreloadProfilePictures(Action aCallback)
    {
		AppManager.Instance.StartCoroutine(PreloadImagesCoroutine(aCallback));
    }

    private IEnumerator PreloadImagesCoroutine(Action aCallback)
    {
        List<Coroutine> coroutineList = new List<Coroutine>();

        // The two arrays pair up by position: serialized list i fills working list i.
        var imageLists = new List<RData>[] { m_NonFacebookPictureList, m_NonFacebookPictureSmallList, m_NpcPictureList, m_NpcPictureSmallList };
        var imageToUseLists = new List<RData>[] { mNonFacebookPictureToUseList, mNonFacebookPictureSmallToUseList, mNpcPictureToUseList, mNpcPictureSmallToUseList };

        int listLength = imageLists.Length;
        for (int i = 0; i < listLength; ++i)
        {
            List<RData> imageList = imageLists[i];
            List<RData> imageRDataList = imageToUseLists[i];

            // A null list throws inside the coroutine, so the callback is never invoked and the
            // later loads are not started.
            if (imageList != null && imageRDataList != null)
            {
                int imageCount = imageList.Count;
                for (int j = 0; j < imageCount; ++j)
                {
                    RData image = NGUIRetinaManager.ConvertRDataToCurrenDef(imageList[j]);
                    // The working list keeps the serialized order, and the stored picture index
                    // relies on that order.
                    imageRDataList.Add(image);
                    coroutineList.Add(image.Load());
                }
            }
            else
            {
                throw new NullReferenceException("[PROFILEGAMECONFIGURATION::PreloadImagesCoroutine] One of the profile image lists is null");
            }
        }

        // add default images
        mDefaultPictureToUse = NGUIRetinaManager.ConvertRDataToCurrenDef(m_DefaultPicture);
        coroutineList.Add(mDefaultPictureToUse.Load());
        mDefaultPictureSmallToUse = NGUIRetinaManager.ConvertRDataToCurrenDef(m_DefaultPictureSmall);
        coroutineList.Add(mDefaultPictureSmallToUse.Load());

        // Wait for all loadings to complete
        yield return BelmeZa.MultiRoutine.StartCoroutines(AppManager.Instance, coroutineList.ToArray());

        // Call callback
        aCallback.Invoke();
    }
    #endregion

    #region ACCESSOR

    // Non-Facebook
    private List<RData> mNonFacebookPictureToUseList;
    private List<RData> mNonFacebookPictureSmallToUseList;

    public RData GetNonFacebookPictureRData(long aUserUniqueId)
    {
        // Negative ids are clamped to 0, so they default to the first picture.
        if (aUserUniqueId < 0)
        {
            aUserUniqueId = 0;
        }
        // A saved choice wins over the computed default. Example: id 7 with 3 pictures and no
        // saved choice gives 7 % 3 = 1. The list must be non-empty, since the modulo runs even
        // when a choice exists.
        int index = PlayerPrefs.GetInt(CHOSEN_PICTURE_KEY + aUserUniqueId, (int)(aUserUniqueId % (mNonFacebookPictureToUseList.Count)));
        if (index < 0)
        {
            index = 0;
        }

        return mNonFacebookPictureToUseList[index];
    }

    // The picture an account chose on this device (ChangeProfilePicture popup), by its index in the list.
    private const string CHOSEN_PICTURE_KEY = "NonFacebookPicture_";

    /// <summary>
    /// The choice is stored per user id and written to disk at once. The index refers to the same
    /// list that GetNonFacebookPictureRDataAt reads.
    /// </summary>
    public void ChooseNonFacebookPicture(long aUserUniqueId, int aIndex)
    {
        PlayerPrefs.SetInt(CHOSEN_PICTURE_KEY + aUserUniqueId, aIndex);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Indexes straight into the list, so an index outside the list throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public RData GetNonFacebookPictureRDataAt(int aIndex)
    {
        return mNonFacebookPictureToUseList[aIndex];
    }

    public RData GetNonFacebookPictureSmallRData(long aUserUniqueId)
    {
        if (aUserUniqueId < 0)
        {
            aUserUniqueId = 0;
        }
        // Uses only id modulo count. The saved choice is not read here, so the small picture is
        // picked independently of the large one.
        int index = (int)(aUserUniqueId % (mNonFacebookPictureSmallToUseList.Count));
        return mNonFacebookPictureSmallToUseList[index];
    }

    // NPC
    private List<RData> mNpcPictureToUseList;
    private List<RData> mNpcPictureSmallToUseList;

    public RData GetNpcPictureRData(long aUserUniqueId)
    {
        // Example: id 10 with 4 NPC pictures gives index 2.
        int index = (int)(aUserUniqueId % (mNpcPictureToUseList.Count));
        return mNpcPictureToUseList[index];
    }

    public RData GetNpcPictureSmallRData(long aUserUniqueId)
    {
        RData rdata = null;
        // An empty list gives index 0, which fails the count check below, so null is returned
        // instead of throwing.
        int index = mNpcPictureSmallToUseList.Count == 0 ? 0 : (int)(aUserUniqueId % (mNpcPictureSmallToUseList.Count));
        if (mNpcPictureSmallToUseList.Count > index)
        {
            rdata = mNpcPictureSmallToUseList[index];
        }
        return rdata;
    }

    // Default
    private RData mDefaultPictureToUse;
    private RData mDefaultPictureSmallToUse;

    /// <summary>
    /// Null until preloading has run, because the field is only set inside the preload coroutine.
    /// </summary>
    public RData GetDefaultPictureRData()
    {
        return mDefaultPictureToUse;
    }

    public RData GetDefaultPictureSmallRData()
    {
        return mDefaultPictureSmallToUse;
    }

    #endregion
}
