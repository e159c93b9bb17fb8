/*
 * Drives the leaderboard menu: a high-score panel, one button per scope showing the user's rank, a
 * carousel, and a countdown to the weekly reset. Start-up loads the characters texture and the HUD
 * and hides the content. When the model is ready, the view either shows an error popup or fills
 * the ranks, builds the carousel, registers with the UpdateManager for per-tick countdown
 * refreshes and reveals the content. Destroy unregisters from the UpdateManager. Button clicks are
 * wired to the controller in RegisterEvents and removed with the same handlers in
 * UnregisterEvents.
 */
using UnityEngine;
using allalor.localization.driver;
using allalor.localization;
using System;

/// <summary>
/// Unity adds a LeaderboardController to the object when one is missing. TypedController expects
/// mController to be one, since the cast yields null otherwise.
/// </summary>
[RequireComponent(typeof(LeaderboardController))]
public class LeaderboardView : SlideInContentView, IUpdatable
{
    private const string UNKNOWN_RANK_VALUE = "";
    /// <summary>
    /// Tokens inside localized templates: the country and region names in the scope button labels,
    /// and the remaining time in the countdown label.
    /// </summary>
    private const string COUNTRY_REPLACEMENT_STRING = "[COUNTRY]";
    private const string REGION_REPLACEMENT_STRING = "[USA STATE]";
    private const string TIME_LEFT_REPLACEMENT_STRING = "[timelefttillreset]";

    public UIWidget m_ContentContainer;
    public UIWidget m_RingoWaiter;

    public UITexture m_CharactersTexture;
    /// <summary>
    /// OnStart replaces it with the version for the current display definition, whose target
    /// becomes the characters texture.
    /// </summary>
    public BelmeZa.RData m_CharactersRData;

    public UILabel m_HighScoreTitleLabel;
    public UILabel m_HighScoreLabel;

    public LabelButton m_FriendRankingButton;
    public LabelButton m_WorldRankingButton;
    public LabelButton m_CountryRankingButton;
    public LabelButton m_RegionRankingButton;

    public UILabel m_FriendRanking;
    public UILabel m_WorldRanking;
    public UILabel m_CountryRanking;
    public UILabel m_RegionRanking;

    public UILabel m_TimeLeftLabel;
    public UILabel m_NoticeLabel;

    public Caroussel m_Caroussel;

    /// <summary>
    /// Countdown template cached by Localize. Each tick writes a replaced copy to the label, so the
    /// token survives for the next tick.
    /// </summary>
    private string m_TimeLeftLabelText;

    private LeaderboardModel mModel;

    private LeaderboardController TypedController
    {
        get { return mController as LeaderboardController; }
    }

    /// <summary>
    /// Also stops the per-tick updates that a successful OnModelReady registered.
    /// </summary>
    protected override void Destroy()
    {
        m_CharactersTexture.mainTexture = null;

        BelmeZa.MonoSingleton<UpdateManager>.Instance.Unregister(this);
    }
    
    protected override void OnStart()
    {
        m_CharactersRData = NGUIRetinaManager.ConvertRDataToCurrenDef(m_CharactersRData);
        m_CharactersTexture.mainTexture = m_CharactersRData.target as Texture;

        m_ContentContainer.gameObject.SetActive(false);
        m_RingoWaiter.gameObject.SetActive(false);

        // The title is fixed here, unlike the table view, which builds its title per scope.
        InstantiateDefaultHUD(TypedController.OnBackButtonClicked, ELeaderboardStringId.GetString(ELeaderboardStringId.LEADERBAORD_TITLE_LEADERBOARD));
    }

    /// <summary>
    /// Called by the UpdateManager while this view is registered, which only happens after a
    /// successful OnModelReady.
    /// </summary>
    public void OnUpdate()
    {
        UpdateTimeLeft(m_TimeLeftLabel);
    }

    protected override void Localize()
    {
        m_HighScoreTitleLabel.text = ELeaderboardStringId.GetString(ELeaderboardStringId.LEADERBOARD_FIELD_YOURHIGHSCOR);

        m_FriendRankingButton.Label.text = ELeaderboardStringId.GetString(ELeaderboardStringId.LEADERBOARD_BTN_FRIENDS);
        m_WorldRankingButton.Label.text = ELeaderboardStringId.GetString(ELeaderboardStringId.LEADERBOARD_BTN_WORLD);
        // The country and region button texts set here carry the tokens that UpdateCountryLabel
        // and UpdateRegionLabel later replace. Once replaced, the token is gone, so later model
        // updates leave the first name written unless Localize runs again.
        m_CountryRankingButton.Label.text = ELeaderboardStringId.GetString(ELeaderboardStringId.LEADERBOARD_BTN_COUNTRY);
        m_RegionRankingButton.Label.text = ELeaderboardStringId.GetString(ELeaderboardStringId.LEADERBOARD_BTN_REGION);

        m_TimeLeftLabelText = ELeaderboardStringId.GetString(ELeaderboardStringId.LEADERBOARD_TIME_COUNTER_LEFT);

        m_NoticeLabel.text = ELeaderboardStringId.GetString(ELeaderboardStringId.LEADERBOARD_FIELD_UPDATES);
    }

    public override void OnModelInitialized(BaseModel aModel)
    {
        mModel = aModel as LeaderboardModel;
    }
    public override void OnModelReady(BaseModel aModel)
    {
        // Hide ringo waiter.
        m_RingoWaiter.gameObject.SetActive(false);

        // Displaying the popup if there is a problem retrieving the leaderboards.
        if(mModel.LeaderboardLoadStatus != ELeaderboardErrorCode.Success)
        {
            // Any status other than Success shows the error popup. The content stays hidden and no
            // per-tick updates are registered.
            GenericMessagePopupData popupData = new GenericMessagePopupData();
            popupData.ButtonLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_BTN_OK);
            popupData.MessageLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_LABEL_INTERRUPTMESSAGE7);
            popupData.TitleLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_TITLE_ERROR);
            popupData.PopupClosedCallback = this.OnErrorPopupClosed;
            BelmeZa.MonoSingleton<PopupManager>.Instance.ShowPopup(popupData);
        }
        else
        {
            UpdateLeaderboardMenu();
            // The carousel is built once here; model updates do not rebuild it.
            m_Caroussel.CreateCaroussel();

            // We start the timer to make the time left evolve.
            BelmeZa.MonoSingleton<UpdateManager>.Instance.Register(this);

            // Activating the content also stops OnSlideInTweenComplete from showing the waiter.
            m_ContentContainer.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Re-runs only the rank and label fill; the carousel and the update registration are left
    /// alone.
    /// </summary>
    public override void OnModelUpdated(BaseModel aModel)
    {
        UpdateLeaderboardMenu();
    }

    protected override void OnSlideInTweenComplete()
    {
        // A hidden container means no successful load yet, so the waiter is shown.
        if (!m_ContentContainer.gameObject.activeSelf)
        {
            m_RingoWaiter.gameObject.SetActive(true);
        }
    }

    private void OnErrorPopupClosed(EPopupResult result)
    {
        SlingoScreenManager.Instance.ChangeScreen(EScreens.Game.MainMenuScreen);
    }

    /// <summary>
    /// Each scope button is disabled when its list is null or empty, and nothing here enables a
    /// button again. A button disabled once therefore stays disabled through later updates of this
    /// view. The high score is written only when the world list has entries.
    /// </summary>
    private void UpdateLeaderboardMenu()
    {
        if(mModel.WeeklyLeaderboard != null)
        {
            // Updating world leaderboard.
            if(mModel.WeeklyLeaderboard.WorldLeaderboardEntryList != null && mModel.WeeklyLeaderboard.WorldLeaderboardEntryList.Count > 0)
            {
                m_HighScoreLabel.text = LocalizationUtil.Format(mModel.WeeklyLeaderboard.UserWordHighScore);
                // Model ranks are zero-based, hence the +1; UpdateRankLabel blanks any result of 0
                // or less.
                UpdateRankLabel(m_WorldRanking, mModel.WeeklyLeaderboard.UserWorldRank + 1);
            }
            else
            {
                // Disabling the button if there is no value for the leaderboard.
                m_WorldRankingButton.GetComponent<SlingoUIButton>().isEnabled = false;
            }

            // Updating country leaderboard
            if(mModel.WeeklyLeaderboard.CountryLeaderboardEntryList != null && mModel.WeeklyLeaderboard.CountryLeaderboardEntryList.Count > 0)
            {
                UpdateRankLabel(m_CountryRanking, mModel.WeeklyLeaderboard.UserCountryRank + 1);
            }
            else
            {
                // Disabling the button if there is no value for the leaderboard.
                m_CountryRankingButton.GetComponent<SlingoUIButton>().isEnabled = false;
            }
            // Runs whether or not the country list has entries, so the button names the country
            // even when it is disabled.
            UpdateCountryLabel(m_CountryRankingButton.Label, mModel.WeeklyLeaderboard.Country);
            
            // Updating region leaderboard.
            if(mModel.WeeklyLeaderboard.RegionLeaderboardEntryList != null && mModel.WeeklyLeaderboard.RegionLeaderboardEntryList.Count > 0)
            {
                UpdateRankLabel(m_RegionRanking, mModel.WeeklyLeaderboard.UserRegionRank + 1);
            }
            else
            {
                // Disabling the button if there is no value for the leaderboard.
                m_RegionRankingButton.GetComponent<SlingoUIButton>().isEnabled = false;
            }
            // Like the country label, this runs regardless of the region list's state.
            UpdateRegionLabel(m_RegionRankingButton.Label, mModel.WeeklyLeaderboard.Region);
        }
        else
        {
            // Disabling the buttons if there is no value for the leaderboard.
            m_WorldRankingButton.GetComponent<SlingoUIButton>().isEnabled = false;
            m_CountryRankingButton.GetComponent<SlingoUIButton>().isEnabled = false;
            m_RegionRankingButton.GetComponent<SlingoUIButton>().isEnabled = false;
        }

        // Friends leaderboard is default so we always chack if the user has a friend.
        if(BelmeZa.MonoSingleton<FacebookModule>.Instance.IsLoggedAsFacebookUser && mModel.FriendsLeaderboard != null && mModel.FriendsLeaderboard.FriendLeaderboardCompleteEntryList.Count > 0)
        {
            // The friends button needs a Facebook login, a friends leaderboard and at least one
            // entry in its complete list.
            UpdateRankLabel(m_FriendRanking, mModel.FriendsLeaderboard.UserRank + 1);
        }
        else
        {
            // Disabling the button if there is no friend in the leaderboard.
            m_FriendRankingButton.GetComponent<SlingoUIButton>().isEnabled = false;
        }
        
    }
    
    /// <summary>
    /// Example: a zero-based rank of 4 arrives as 5 and shows the formatted rank for 5, while a
    /// model rank of -1 arrives as 0 and leaves the label empty.
    /// </summary>
    private void UpdateRankLabel(UILabel aLabel, int aRank)
    {
        // Displaying no rankin if the rnak is incorrect.
        if (aRank <= 0)
        {
            aLabel.text = string.Empty;
        }
        else
        {
            aLabel.text = LocalizationUtil.FormatRank(aRank);
        }
    }

    /// <summary>
    /// With no place code, the whole label becomes the unknown-country text. Otherwise, the token
    /// in the country button's current text is replaced by the country name, in French only when
    /// the language is exactly "fr". It reads m_CountryRankingButton's label rather than aLabel; at
    /// its one call site these are the same label.
    /// </summary>
    private void UpdateCountryLabel(UILabel aLabel, string aPlaceCode)
    {
        // Can happen n editor builds.
        if (aLabel == null)
        {
            return;
        }

        // Dispalying depending on the availability of the country code.
        if (string.IsNullOrEmpty(aPlaceCode))
        {
            aLabel.text = ELeaderboardStringId.GetString(ELeaderboardStringId.LEADERBOARD_FIELD_UNKNOWNCOUNTRY);
        }
        else
        {
            string country = (LocalizerManager.Instance.Language == "fr") ? ECountry.GetCountryFrench(aPlaceCode) : ECountry.GetCountryEnglish(aPlaceCode);
            aLabel.text = m_CountryRankingButton.Label.text.Replace(COUNTRY_REPLACEMENT_STRING, country);
        }
    }

    /// <summary>
    /// Same scheme as UpdateCountryLabel: unknown-region text when there is no code, otherwise the
    /// region name replaces the token in the region button's current text.
    /// </summary>
    private void UpdateRegionLabel(UILabel aLabel, string aPlaceCode)
    {
        // Can happen n editor builds.
        if (aLabel == null)
        {
            return;
        }

        // Dispalying depending on the availability of the region code.
        if (string.IsNullOrEmpty(aPlaceCode))
        {
            aLabel.text = ELeaderboardStringId.GetString(ELeaderboardStringId.LEADERBOARD_FIELD_UNKNOWNREGION);
        }
        else
        {
            string state = (LocalizerManager.Instance.Language == "fr") ? ERegion.GetRegionFrench(aPlaceCode) : ERegion.GetRegionEnglish(aPlaceCode);
            aLabel.text = m_RegionRankingButton.Label.text.Replace(REGION_REPLACEMENT_STRING, state);
        }
    }

    /// <summary>
    /// Returns early when no weekly leaderboard or reset date is known, leaving the previous text.
    /// Otherwise, the date is parsed on every tick with DateTime.Parse, which throws
    /// FormatException on text it cannot read, and compared with the server time. Example: 2 days,
    /// 5 hours and 7 minutes left formats as "2d 05h 07m"; seconds are dropped.
    /// </summary>
    private void UpdateTimeLeft(UILabel aLabel)
    {
        // The weekly leaderboard may not be available here.
        if (mModel.WeeklyLeaderboard == null || string.IsNullOrEmpty(mModel.WeeklyLeaderboard.NextResetDate))
        {
            return;
        }
        string nextRestDatString = mModel.WeeklyLeaderboard.NextResetDate;
        DateTime nextResetDate = DateTime.Parse(nextRestDatString);
        
        // Getting th time difference.
        TimeSpan diff = nextResetDate - BelmeZa.MonoSingleton<TimeModule>.Instance.ServerTime;
		// Formatting the time lefr.
		string timeLeft = string.Format("{0}d {1}h {2}m", diff.Days.ToString(), diff.Hours.ToString("00"), diff.Minutes.ToString("00"));

        // Updating label.
        aLabel.text = m_TimeLeftLabelText.Replace(TIME_LEFT_REPLACEMENT_STRING, timeLeft );
    }

    /// <summary>
    /// Each scope button calls its controller handler. UnregisterEvents must remove these same four
    /// delegates, or registering again would add duplicate calls.
    /// </summary>
    protected override void RegisterEvents()
    {
        UIEventListener.Get(m_FriendRankingButton.gameObject).onClick += TypedController.OnFriendsLeaderboardButtonClicked;
        UIEventListener.Get(m_WorldRankingButton.gameObject).onClick += TypedController.OnWorldLeaderboardButtonClicked;
        UIEventListener.Get(m_CountryRankingButton.gameObject).onClick += TypedController.OnCountryLeaderboardButtonClicked;
        UIEventListener.Get(m_RegionRankingButton.gameObject).onClick += TypedController.OnRegionLeaderboardButtonClicked;
    }
    protected override void UnregisterEvents()
    {
        UIEventListener.Get(m_FriendRankingButton.gameObject).onClick -= TypedController.OnFriendsLeaderboardButtonClicked;
        UIEventListener.Get(m_WorldRankingButton.gameObject).onClick -= TypedController.OnWorldLeaderboardButtonClicked;
        UIEventListener.Get(m_CountryRankingButton.gameObject).onClick -= TypedController.OnCountryLeaderboardButtonClicked;
        UIEventListener.Get(m_RegionRankingButton.gameObject).onClick -= TypedController.OnRegionLeaderboardButtonClicked;
    }
}
