/*
 * Shows the signed-in player's profile with Facebook data in a slide-in panel: avatar, level,
 * name, friend count, match totals, experience, high scores, friends rank, and country and world
 * ranks. The content and the waiter both start hidden. If data is still pending when the slide-in
 * tween ends, the waiter appears, and OnModelReady fills every section from the model before
 * swapping the waiter for the content. The avatar comes from the Facebook user's cached picture,
 * or from an asynchronous load whose event subscription is removed both by its handler and by
 * Destroy. Button clicks are wired to the companion controller in RegisterEvents and removed in
 * UnregisterEvents.
 */
using UnityEngine;
using BelmeZa;
using allalor.localization.driver;

[RequireComponent(typeof(ProfileFacebookSlideInController))]
public class ProfileFacebookSlideInView : SlideInContentView
{
    public UIWidget         m_ContentContainer;
    public UIWidget         m_RingoWaiter;

    public UITexture        m_ProfilePictureTexture;
    public UILabel          m_UserLevelLabel;
    public UILabel          m_UsernameLabel;

    public LabelButton      m_FriendsButton;

    public UILabel          m_GamesPlayedLabel;
    public UILabel          m_GamesPlayedTitleLabel;

    public UILabel          m_GamesWonLabel;
    public UILabel          m_GamesWonTitleLabel;
    public UILabel          m_GamesLostLabel;
    public UILabel          m_GamesLostTitleLabel;

    public UIProgressBar    m_ExperienceBar;
    public UILabel          m_ExperienceLabel;
    public UILabel          m_UserNextLevelLabel;

    public UILabel          m_HighscoreTitleLabel;
    public UILabel          m_HighscoreLabel;

    public UILabel          m_ThisWeekTitleLabel;
    public UILabel          m_ThisWeekLabel;

    public UILabel          m_LastWeekTitleLabel;
    public UILabel          m_LastWeekLabel;

    public UILabel          m_YouAreTitleLabel;
    public UILabel          m_YouAreLabel;

    public UILabel          m_CountryTitleLabel;
    public UILabel          m_CountryPlayerRankLabel;
    public UILabel          m_CountryTotalLabel;

    public UILabel          m_WorldTitleLabel;
    public UILabel          m_WorldPlayerRankLabel;
    public UILabel          m_WorldTotalLabel;

    public LabelButton      m_LogOutButton;

    #region CONSTANTS
    /// <summary>
    /// Custom numeric format that rounds to a whole number and appends a percent sign.
    /// UpdateLevelInformation floors the value first, so a ratio of 0.456 ends up as 45%.
    /// </summary>
    private const string    EXPERIENCE_RATIO_FORMAT     = "{0:0}%";

    private const string    UNKNOWN_RANK_STRING         = "";
    #endregion

    #region MEMBERS

    /// <summary>
    /// Typed model assigned in OnModelInitialized. Localize and every Update method read it, so it
    /// must be set before any of them runs.
    /// </summary>
    private ProfileFacebookSlideInModel            mModel;

    #endregion

    #region MEMBER PROPERTIES

    /// <summary>
    /// Casts the base controller to the Facebook profile controller; the as cast yields null if
    /// mController holds another type.
    /// </summary>
    private ProfileFacebookSlideInController TypedController
    {
        get { return mController as ProfileFacebookSlideInController; }
    }

    #endregion

    #region UNITY METHODS

    /// <summary>
    /// Removes the picture-loaded subscription only when the Facebook module is instantiated and
    /// still has a user, then drops the texture reference held by the widget.
    /// </summary>
    protected override void Destroy()
    {
        if (MonoSingleton<FacebookModule>.IsInstantiated && MonoSingleton<FacebookModule>.Instance.User != null)
        {
            MonoSingleton<FacebookModule>.Instance.User.OnProfilePictureLoaded -= OnProfilePictureLoaded;
        }

        m_ProfilePictureTexture.mainTexture = null;
    }

    #endregion

    #region COMMON INHERITANCE

    protected override void OnStart()
    {
        // Both start hidden; OnSlideInTweenComplete and OnModelReady decide which one becomes
        // visible later.
        m_ContentContainer.gameObject.SetActive(false);
        m_RingoWaiter.gameObject.SetActive(false);

        InstantiateDefaultHUD(TypedController.OnBackButtonClicked, EProfileStringId.GetString(EProfileStringId.PROFILE_TITLE_PROFILE));
    }

    protected override void Localize()
    {
        // The friend count is read from the model rather than the localization table, so this line
        // needs mModel to be assigned already.
        m_FriendsButton.Label.text              = mModel.FriendsCount.ToString();

        m_GamesPlayedTitleLabel.text            = EProfileStringId.GetString(EProfileStringId.PROFILE_LABEL_GAMESPLAYED);
        m_GamesWonTitleLabel.text               = EProfileStringId.GetString(EProfileStringId.PROFILE_LABEL_GAMESWON);
        m_GamesLostTitleLabel.text              = EProfileStringId.GetString(EProfileStringId.PROFILE_LABEL_GAMESLOST);

        m_HighscoreTitleLabel.text              = EProfileStringId.GetString(EProfileStringId.PROFILE_LABEL_HIGHSCORE);
        m_ThisWeekTitleLabel.text               = EProfileStringId.GetString(EProfileStringId.PROFILE_LABEL_THISWEEK);
        m_LastWeekTitleLabel.text               = EProfileStringId.GetString(EProfileStringId.PROFILE_LABEL_LASTWEEK);

        m_YouAreTitleLabel.text                 = EProfileStringId.GetString(EProfileStringId.PROFILE_LABEL_FRIENDSRANK);
        m_CountryTitleLabel.text                = EProfileStringId.GetString(EProfileStringId.PROFILE_LABEL_COUNTRY);
        m_WorldTitleLabel.text                  = EProfileStringId.GetString(EProfileStringId.PROFILE_LABEL_WORLD);

        m_LogOutButton.Label.text               = EProfileStringId.GetString(EProfileStringId.PROFILE_BTN_LOGOUT);
    }
    #endregion

    #region ABSTRACT VIEW METHODS IMP
    public override void OnModelInitialized(BaseModel aModel)
    {
        mModel = aModel as ProfileFacebookSlideInModel;
    }

    public override void OnModelReady(BaseModel aModel)
    {
        // Every section is filled before the container is activated, so the panel never appears
        // showing its placeholder values.
        UpdateUserInformation();
        UpdateMatchesInformation();
        UpdateLevelInformation();
        UpdateHighscoreInformation();
        UpdateLeaderboardInformation();

        m_ContentContainer.gameObject.SetActive(true);

        // Hides the waiter in case the slide-in tween finished first and OnSlideInTweenComplete
        // had already shown it.
        m_RingoWaiter.gameObject.SetActive(false);
    }

    public override void OnModelUpdated(BaseModel aModel)
    {

    }
    #endregion

    #region SLIDE IN METHODS IMP
    protected override void OnSlideInTweenComplete()
    {
        // The waiter is shown only while data is still missing. If OnModelReady already ran, the
        // content is active and the waiter stays hidden.
        if (!m_ContentContainer.gameObject.activeSelf)
        {
            m_RingoWaiter.gameObject.SetActive(true);
        }
    }
    #endregion

    #region LOCAL METHODS

    private void UpdateUserInformation()
    {
        m_UserLevelLabel.text = mModel.UserLevel.ToString();
        m_UsernameLabel.text = mModel.Username;

        // This path expects the Facebook module to have a signed-in user at this point.
        FacebookPlayer facebookPlayer = MonoSingleton<FacebookModule>.Instance.User;

        // A cached picture is applied at once. Otherwise the handler is subscribed before
        // LoadProfilePicture is called, so it is in place even if the load finishes immediately.
        if (facebookPlayer.CachedProfilePicture != null)
        {
            m_ProfilePictureTexture.mainTexture = facebookPlayer.CachedProfilePicture;
        }
        else
        {
            facebookPlayer.OnProfilePictureLoaded += OnProfilePictureLoaded;
            facebookPlayer.LoadProfilePicture();
        }
    }

    /// <summary>
    /// Unsubscribes itself first so later loads on the same player no longer reach this view, then
    /// shows the freshly cached texture.
    /// </summary>
    private void OnProfilePictureLoaded(FacebookPlayer aFriend)
    {
        aFriend.OnProfilePictureLoaded -= OnProfilePictureLoaded;

        m_ProfilePictureTexture.mainTexture = aFriend.CachedProfilePicture;
    }

    private void UpdateMatchesInformation()
    {
        m_GamesPlayedLabel.text   = LocalizationUtil.Format(mModel.TotalGamesPlayed);
        m_GamesWonLabel.text      = LocalizationUtil.Format(mModel.TotalGamesWon);
        m_GamesLostLabel.text     = LocalizationUtil.Format(mModel.TotalGamesLost);
    }

    private void UpdateLevelInformation()
    {
        // The ratio drives the bar directly: 0.456 fills it to 45.6 percent and, when a next level
        // exists, the label shows 45%.
        float sCurrentExperienceRatio    = mModel.ExperienceRatio;

        m_ExperienceBar.value       = sCurrentExperienceRatio;
        // At the top level, the next-level label shows the localized max-level text instead of
        // UserNextLevel.
        if (MonoSingleton<InventoryModule>.Instance.IsUserAtHighestLevel)
        {
            m_UserNextLevelLabel.text  = EProfileStringId.GetString(EProfileStringId.PROFILE_LABEL_MAXLEVEL);
        }
        else
        {
            m_UserNextLevelLabel.text  = LocalizationUtil.Format(mModel.UserNextLevel);
        }

        // IsLevelUpAvailable is true when the next level needs more than zero experience;
        // otherwise the percentage label is blanked.
        if (mModel.IsLevelUpAvailable)
        {
            // Flooring keeps the label from reading 100% before the bar is full: a ratio of 0.996
            // gives 99, not 100.
            float    sCurrentPercentage = Mathf.Floor(100 * sCurrentExperienceRatio);

            m_ExperienceLabel.text   = string.Format(EXPERIENCE_RATIO_FORMAT, sCurrentPercentage);
        }
        else
        {
            m_ExperienceLabel.text = string.Empty;
        }
    }

    private void UpdateHighscoreInformation()
    {
        m_HighscoreLabel.text     = LocalizationUtil.Format(mModel.AllTimeHighScore);
        m_ThisWeekLabel.text      = LocalizationUtil.Format(mModel.WeeklyHighScore);
        m_LastWeekLabel.text      = LocalizationUtil.Format(mModel.LastWeekHighScore);
    }

    private void UpdateLeaderboardInformation()
    {
        // Only a positive friends rank is shown; zero or a negative value leaves the label blank.
        if (mModel.UserFriendsRank > 0)
        {
            m_YouAreLabel.text          = LocalizationUtil.FormatRank(mModel.UserFriendsRank);
        }
        else
        {
            m_YouAreLabel.text          = string.Empty;
        }

        string sCountryRawName      = mModel.CountryName;
        // A null or empty country keeps the generic country title written in Localize. Otherwise
        // the name is looked up in French when the language is "fr", and in English for every
        // other language.
        if (!string.IsNullOrEmpty(sCountryRawName))
        {
            string sUserCountryName     = LocalizerManager.Instance.Language == "fr" ? ECountry.GetCountryFrench(sCountryRawName) : ECountry.GetCountryEnglish(sCountryRawName);
            m_CountryTitleLabel.text    = sUserCountryName;
        }

        // The model returns -1 for both values when no country list exists, which falls into the
        // blank branch. With a rank of 5 and 120 players, the labels read the formatted rank and
        // "/120".
        if (mModel.TotalCountryPlayers > 0 && mModel.UserCountryRank > -1)
        {
            m_CountryPlayerRankLabel.text = LocalizationUtil.FormatRank(mModel.UserCountryRank);
            m_CountryTotalLabel.text = "/" + mModel.TotalCountryPlayers;
        }
        else
        {
            m_CountryPlayerRankLabel.text = string.Empty;
            m_CountryTotalLabel.text    = string.Empty;
        }

        // Same rule as the country block, applied to the world leaderboard values.
        if (mModel.TotalWorldPlayers > 0 && mModel.UserWorldRank > -1)
        {
            m_WorldPlayerRankLabel.text     = LocalizationUtil.FormatRank(mModel.UserWorldRank);
            m_WorldTotalLabel.text      = "/" + mModel.TotalWorldPlayers;
        }
        else
        {
            m_WorldPlayerRankLabel.text     = string.Empty;
            m_WorldTotalLabel.text      = string.Empty;
        }
    }

    /// <summary>
    /// Each handler added here has a matching removal in UnregisterEvents. Both go through
    /// TypedController, so the same controller instance must be attached when each runs.
    /// </summary>
    protected override void RegisterEvents()
    {
        UIEventListener.Get(m_FriendsButton.gameObject).onClick       += TypedController.OnFriendsButtonClicked;
        UIEventListener.Get(m_LogOutButton.gameObject).onClick        += TypedController.OnLogOutButtonClicked;
    }

    protected override void UnregisterEvents()
    {
        UIEventListener.Get(m_FriendsButton.gameObject).onClick       -= TypedController.OnFriendsButtonClicked;
        UIEventListener.Get(m_LogOutButton.gameObject).onClick        -= TypedController.OnLogOutButtonClicked;
    }
    #endregion
}
