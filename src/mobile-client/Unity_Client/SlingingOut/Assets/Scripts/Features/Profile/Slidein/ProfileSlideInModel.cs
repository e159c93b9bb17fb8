/*
 * Supplies the profile panel's data, most of it read live from the inventory and profile
 * singletons on each property access. Only the leaderboard part is fetched: FetchRequiredData
 * starts a refresh together with a five-second timeout coroutine on AppManager. A refresh result
 * stops the timeout, stores the weekly leaderboard (or an empty one on failure) and raises model
 * ready. A failure or a timeout shows an error popup whose closing returns to the main menu.
 * Country and world ranks are converted from zero-based to one-based, with -1 meaning no rank.
 */
using UnityEngine;
using System.Collections;
using BelmeZa;

public class ProfileSlideInModel : BaseModel
{
    #region MEMBERS
    /// <summary>
    /// Null until OnLeaderboardsRefreshed runs. The country and world properties dereference it, so
    /// they are usable only after model ready.
    /// </summary>
    private WeeklyLeaderboard                       mWeeklyLeaderboard;
    /// <summary>
    /// Held so the timeout can be stopped by the refresh handler or by Destroy.
    /// </summary>
    private IEnumerator                             mTimeOutRoutine;
    /// <summary>
    /// Seconds to wait for the leaderboard refresh before the error popup is shown.
    /// </summary>
    private float                                   mTimeOut                = 5.0f;
    #endregion

    #region ABSTRACT MODEL METHODS IMP
    protected override void Destroy()
    {
        // Stops a pending timeout and drops the refresh subscription, so neither fires after the
        // model is destroyed.
        if (mTimeOutRoutine != null)
        {
            MonoSingleton<AppManager>.Instance.StopCoroutine(mTimeOutRoutine);
            mTimeOutRoutine = null;
        }
        MonoSingleton<LeaderboardModule>.Instance.OnLeaderboardsRefreshed -= OnLeaderboardsRefreshed;
    }

    public override void Initialize()
    {

    }

    public override void FetchRequiredData()
    {
        FetchLatestLeaderboardInformation();
    }
    #endregion

    #region MEMBER PROPERTIES

    public int UserLevel
    {
        get { return MonoSingleton<InventoryModule>.Instance.GetUserLevel();    }
    }

    public int UserNextLevel
    {
        // One above the current level, so level 7 gives 8; the views show a max-level text instead
        // when the user is at the top.
        get { return UserLevel + 1; }
    }

    public string Username
    {
        get { return MonoSingleton<ProfileModule>.Instance.UserName;           }
    }

    public int TotalGamesPlayed
    {
        get { return MonoSingleton<ProfileModule>.Instance.UserProfile.MatchesPlayed;  }
    }

    public int TotalGamesWon
    {
        get { return MonoSingleton<ProfileModule>.Instance.UserProfile.MatchesWon;     }
    }

    public int TotalGamesLost
    {
        get { return MonoSingleton<ProfileModule>.Instance.UserProfile.MatchesLost;    }
    }

    public float ExperienceRatio
    {
        get { return MonoSingleton<InventoryModule>.Instance.GetCurrentExperienceRatio();}
    }

    public bool IsLevelUpAvailable
    {
        // False when the next level needs no experience, which the views treat as having no
        // percentage to show.
        get { return MonoSingleton<InventoryModule>.Instance.GetTotalExperienceAtNextLevel() > 0; }
    }

    public int AllTimeHighScore
    {
        get { return MonoSingleton<ProfileModule>.Instance.UserProfile.AllTimeHighScore;}
    }

    public int WeeklyHighScore
    {
        get { return MonoSingleton<ProfileModule>.Instance.UserProfile.WeeklyHighScore; }
    }

    public int LastWeekHighScore
    {
        get { return MonoSingleton<ProfileModule>.Instance.UserProfile.LastWeekHighScore;}
    }

    public string CountryName
    {
        get 
        {
            return mWeeklyLeaderboard.Country;
        }
    }

    public int UserCountryRank
    {
        get
        {
            // A missing country list or a rank of -1 yields -1. Otherwise the zero-based rank is
            // shifted to one-based, so 0 becomes 1.
            if (mWeeklyLeaderboard.CountryLeaderboardEntryList != null && 
                mWeeklyLeaderboard.UserCountryRank > -1)
            {
                return  mWeeklyLeaderboard.UserCountryRank + 1 ;
            }

            return -1;
        }
    }

    public int TotalCountryPlayers
    {
        get 
        {
            // Returns -1 when the country list is missing, which the views treat as no ranking.
            if (mWeeklyLeaderboard.CountryLeaderboardEntryList != null)
            {
                return mWeeklyLeaderboard.countryTotal;
            }

            return -1;
        }
    }

    public int UserWorldRank
    {
        get
        {
            // Same rule as UserCountryRank, applied to the world list: a raw rank of 9 is returned
            // as 10.
            if (mWeeklyLeaderboard.WorldLeaderboardEntryList != null && 
                mWeeklyLeaderboard.UserWorldRank > -1)
            {
                return mWeeklyLeaderboard.UserWorldRank + 1;
            }

            return -1;
        }
    }

    public int TotalWorldPlayers
    {
        get 
        {
            if (mWeeklyLeaderboard.WorldLeaderboardEntryList != null)
            {
                return mWeeklyLeaderboard.worldTotal;
            }

            return -1;
        }
    }
    #endregion

    #region LOCAL METHODS
    private void FetchLatestLeaderboardInformation()
    {
        // The timeout starts before the refresh is requested, so it is already running even if the
        // refresh completes immediately.
        mTimeOutRoutine = TimeOutDelay();
        MonoSingleton<AppManager>.Instance.StartCoroutine(mTimeOutRoutine);

        MonoSingleton<LeaderboardModule>.Instance.OnLeaderboardsRefreshed   += OnLeaderboardsRefreshed;
        MonoSingleton<LeaderboardModule>.Instance.RefreshLeaderboard();
    }
    #endregion

    #region EVENT HANDLERS

    private void OnLeaderboardsRefreshed (ELeaderboardErrorCode aErrorCode)
    {
        // Stopping the timeout first keeps it from raising a second error popup after this result.
        MonoSingleton<AppManager>.Instance.StopCoroutine(mTimeOutRoutine);
        MonoSingleton<LeaderboardModule>.Instance.OnLeaderboardsRefreshed -= OnLeaderboardsRefreshed;

        // On failure the popup is shown but the flow continues, so the view still receives model
        // ready.
        if (ELeaderboardErrorCode.Success == aErrorCode)
        {
            mWeeklyLeaderboard = MonoSingleton<LeaderboardModule>.Instance.WeeklyLeaderboard;
        }
        else
        {
            DisplayErrorPopup();
        }

        // Guarantees a leaderboard object for the properties to read; a failed first refresh
        // leaves this empty instance in place.
        if (mWeeklyLeaderboard == null) { mWeeklyLeaderboard = new WeeklyLeaderboard(); }

        RaiseModelReady();
    }

    private IEnumerator TimeOutDelay()
    {
        // A timeout only shows the popup. The refresh subscription stays, so a late result can
        // still stop nothing harmful and raise model ready.
        yield return new WaitForSeconds(mTimeOut);

        DisplayErrorPopup();
    }

    public void DisplayErrorPopup()
    {
        GenericMessagePopupData sPopupData = new GenericMessagePopupData();
        sPopupData.ButtonLocalizationId     = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_BTN_OK);
        sPopupData.MessageLocalizationId    = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_LABEL_INTERRUPTMESSAGE7);
        sPopupData.TitleLocalizationId      = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_TITLE_ERROR);
        sPopupData.PopupClosedCallback      = OnErrorPopupClosed;

        MonoSingleton<PopupManager>.Instance.ShowPopup(sPopupData);
    }

    /// <summary>
    /// Any result sends the player to the main menu screen.
    /// </summary>
    private void OnErrorPopupClosed(EPopupResult aResult)
    {
        SlingoScreenManager.Instance.ChangeScreen(EScreens.Game.MainMenuScreen);
    }
    #endregion
}
