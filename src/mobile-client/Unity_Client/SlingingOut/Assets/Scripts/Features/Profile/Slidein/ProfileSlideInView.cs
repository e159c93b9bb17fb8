/*
 * Shows the player's profile in a slide-in panel without Facebook data: an avatar chosen from
 * configuration, level, name, match totals, experience, high scores, and country and world ranks.
 * The content and the waiter both start hidden. If data has not arrived when the slide-in tween
 * ends, the waiter is shown, and OnModelReady fills every section from ProfileSlideInModel before
 * swapping the waiter for the content. The Edit, Friends, Link to Facebook and Log Out buttons
 * forward to ProfileSlideInController through RegisterEvents and are removed in UnregisterEvents.
 */
using UnityEngine;
using BelmeZa;
using allalor.localization.driver;

[RequireComponent(typeof(ProfileSlideInController))]
public class ProfileSlideInView : SlideInContentView
{
    public UIWidget         m_ContentContainer;
    public UIWidget         m_RingoWaiter;

    public UITexture        m_ProfilePictureTexture;
    public UILabel          m_UserLevelLabel;
    public UILabel          m_UsernameLabel;
    public LabelButton      m_EditButton;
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

    public UILabel          m_CountryTitleLabel;
    public UILabel          m_CountryPlayerRankLabel;
    public UILabel          m_CountryTotalLabel;

    public UILabel          m_WorldTitleLabel;
    public UILabel          m_WorldPlayerRankLabel;
    public UILabel          m_WorldTotalLabel;

    public LabelButton      m_LinkToFacebookButton;
    public LabelButton      m_LogOutButton;

    #region CONSTANTS
    /// <summary>
    /// Custom numeric format that rounds to a whole number and appends a percent sign; the value is
    /// floored before it reaches this format.
    /// </summary>
    private const string    EXPERIENCE_RATIO_FORMAT     = "{0:0}%";

    private const string    UNKNOWN_RANK_STRING         = "";
    #endregion

    #region MEMBERS

    /// <summary>
    /// Assigned in OnModelInitialized and read by every Update method, so model ready must follow
    /// initialization.
    /// </summary>
    private ProfileSlideInModel            mModel;

    #endregion

    #region MEMBER PROPERTIES

    /// <summary>
    /// Casts the base controller; the as cast yields null if mController holds another type.
    /// </summary>
    private ProfileSlideInController TypedController
    {
        get { return mController as ProfileSlideInController; }
    }

    #endregion

    #region UNITY METHODS

    /// <summary>
    /// Only clears the texture reference. The avatar here is set once from configuration, so there
    /// is no event subscription to remove.
    /// </summary>
    protected override void Destroy()
    {
        m_ProfilePictureTexture.mainTexture = null;
    }

    #endregion

    #region COMMON INHERITANCE (ABSTRACT VIEW)

    protected override void OnStart()
    {
        // Both start hidden; OnSlideInTweenComplete and OnModelReady decide which one becomes
        // visible.
        m_ContentContainer.gameObject.SetActive(false);
        m_RingoWaiter.gameObject.SetActive(false);

        InstantiateDefaultHUD(TypedController.OnBackButtonClicked, EProfileStringId.GetString(EProfileStringId.PROFILE_TITLE_PROFILE));
    }

    protected override void Localize()
    {
        m_EditButton.Label.text                 = EProfileStringId.GetString(EProfileStringId.PROFILE_BTN_EDIT);
        // The friend count is fixed at zero here. Pressing the button offers to link the account
        // to Facebook instead.
        m_FriendsButton.Label.text              = "0";

        m_GamesPlayedTitleLabel.text            = EProfileStringId.GetString(EProfileStringId.PROFILE_LABEL_GAMESPLAYED);
        m_GamesWonTitleLabel.text               = EProfileStringId.GetString(EProfileStringId.PROFILE_LABEL_GAMESWON);
        m_GamesLostTitleLabel.text              = EProfileStringId.GetString(EProfileStringId.PROFILE_LABEL_GAMESLOST);

        m_HighscoreTitleLabel.text              = EProfileStringId.GetString(EProfileStringId.PROFILE_LABEL_HIGHSCORE);
        m_ThisWeekTitleLabel.text               = EProfileStringId.GetString(EProfileStringId.PROFILE_LABEL_THISWEEK);
        m_LastWeekTitleLabel.text               = EProfileStringId.GetString(EProfileStringId.PROFILE_LABEL_LASTWEEK);

        // UpdateLeaderboardInformation may later replace this generic title with the player's
        // country name.
        m_CountryTitleLabel.text                = EProfileStringId.GetString(EProfileStringId.PROFILE_LABEL_COUNTRY);
        m_WorldTitleLabel.text                  = EProfileStringId.GetString(EProfileStringId.PROFILE_LABEL_WORLD);

        m_LinkToFacebookButton.Label.text       = EProfileStringId.GetString(EProfileStringId.PROFILE_BTN_LINKTOFACEBOOK);
        m_LogOutButton.Label.text               = EProfileStringId.GetString(EProfileStringId.PROFILE_BTN_LOGOUT);
    }
    #endregion

    #region ABSTRACT VIEW METHODS IMP
    public override void OnModelInitialized(BaseModel aModel)
    {
        mModel = aModel as ProfileSlideInModel;
    }

    public override void OnModelReady(BaseModel aModel)
    {
        // Every section is filled before the container is activated, so the panel never appears
        // with placeholder values.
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
        if (!m_ContentContainer.gameObject.activeSelf)
        {
            // Reached only while data is still missing; if the model was ready first, the content
            // is active and no waiter appears.
            m_RingoWaiter.gameObject.SetActive(true);
        }
    }
    #endregion

    #region LOCAL METHODS

    private void UpdateUserInformation()
    {
        m_UserLevelLabel.text = LocalizationUtil.Format( mModel.UserLevel );
        m_UsernameLabel.text = mModel.Username;

        // The avatar resource is chosen by configuration from the user's database id. A resource
        // that is not a Texture yields a null texture through the as cast.
        RData lRData = ScriptableConfiguration<ProfileGameConfiguration>.Instance.GetNonFacebookPictureRData(MonoSingleton<AuthenticationModule>.Instance.UserDatabaseId);
        m_ProfilePictureTexture.mainTexture = lRData.target as Texture;
    }

    private void UpdateMatchesInformation()
    {
        m_GamesPlayedLabel.text   = LocalizationUtil.Format(mModel.TotalGamesPlayed);
        m_GamesWonLabel.text      = LocalizationUtil.Format(mModel.TotalGamesWon);
        m_GamesLostLabel.text     = LocalizationUtil.Format(mModel.TotalGamesLost);
    }

    private void UpdateLevelInformation()
    {
        // A ratio of 0.73 fills the bar to 73 percent and, when a next level exists, the label
        // reads 73%.
        float sCurrentExperienceRatio    = mModel.ExperienceRatio;

        m_ExperienceBar.value       = sCurrentExperienceRatio;
        // At the top level, the next-level label shows the localized max-level text instead of
        // UserNextLevel.
        if( MonoSingleton<InventoryModule>.Instance.IsUserAtHighestLevel )
        {
            m_UserNextLevelLabel.text  = EProfileStringId.GetString(EProfileStringId.PROFILE_LABEL_MAXLEVEL);
        }
        else
        {
            m_UserNextLevelLabel.text  = LocalizationUtil.Format(mModel.UserNextLevel);
        }

        // IsLevelUpAvailable is true only when the next level needs more than zero experience;
        // otherwise the percentage label is blanked.
        if (mModel.IsLevelUpAvailable)
        {
            // Flooring keeps the label below 100% until the bar is full: a ratio of 0.999 gives
            // 99.
            float    sCurrentPercentage = Mathf.Floor(100 * sCurrentExperienceRatio);

            m_ExperienceLabel.text   = string.Format(EXPERIENCE_RATIO_FORMAT,sCurrentPercentage);
        }
        else
        {
            m_ExperienceLabel.text   = string.Empty;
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
        string sCountryRawName      = mModel.CountryName;
        // A null or empty country keeps the generic title from Localize. Otherwise the name is
        // looked up in French when the language is "fr", and in English for any other language.
        if (!string.IsNullOrEmpty(sCountryRawName))
        {
            string sUserCountryName     = LocalizerManager.Instance.Language == "fr" ? ECountry.GetCountryFrench(sCountryRawName) : ECountry.GetCountryEnglish(sCountryRawName);
            m_CountryTitleLabel.text    = sUserCountryName;
        }

        // The model returns -1 when no country list exists, which falls into the blank branch.
        // With a rank of 5 and 120 players, the labels read the formatted rank and "/120".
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
    /// Each of the four handlers is removed by the matching line in UnregisterEvents; removal only
    /// matches if TypedController returns the same instance.
    /// </summary>
    protected override void RegisterEvents()
    {
        UIEventListener.Get(m_EditButton.gameObject).onClick        += TypedController.OnEditButtonClicked;
        UIEventListener.Get(m_FriendsButton.gameObject).onClick       += TypedController.OnFriendsButtonClicked;
        UIEventListener.Get(m_LinkToFacebookButton.gameObject).onClick+= TypedController.OnLinkToFacebookButtonClicked;
        UIEventListener.Get(m_LogOutButton.gameObject).onClick        += TypedController.OnLogOutButtonClicked;
    }

    protected override void UnregisterEvents()
    {
        UIEventListener.Get(m_EditButton.gameObject).onClick        -= TypedController.OnEditButtonClicked;
        UIEventListener.Get(m_FriendsButton.gameObject).onClick       -= TypedController.OnFriendsButtonClicked;
        UIEventListener.Get(m_LinkToFacebookButton.gameObject).onClick-= TypedController.OnLinkToFacebookButtonClicked;
        UIEventListener.Get(m_LogOutButton.gameObject).onClick        -= TypedController.OnLogOutButtonClicked;
    }
    #endregion
}
