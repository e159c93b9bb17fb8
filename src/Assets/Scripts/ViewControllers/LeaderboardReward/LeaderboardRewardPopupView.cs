/*
 * Fills a leaderboard reward popup with the week's winner and the local player's rank, score and
 * prize category, then plays the reward reveal. On start it reads the controller's
 * LeaderboardRewardPopupData once and sets every label, picture and color from it, hiding the
 * reward animator and the continue button. ShowRewardAnimation later replaces the claim state with
 * the counting prize, the animator and the continue button. Button clicks go straight to the typed
 * controller, and the slide-in and slide-out motion come from the PopupSlideView base.
 */
using ObreVik;
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(LeaderboardRewardPopupController))]
public class LeaderboardRewardPopupView : PopupSlideView
{
    #region public properties
    /// <summary>
    /// Category text colors returned by GetCategoryColor; as public fields they can be changed per
    /// instance in the Unity inspector, and champion and gold start with the same value.
    /// </summary>
    public Color32 CHAMPION = new Color32(255, 190, 50, 255);
    public Color32 GOLD = new Color32(255, 190, 50, 255);
    public Color32 SILVER = new Color32(170, 220, 210, 255);
    public Color32 BRONZE = new Color32(210, 135, 0, 255);
    #endregion

    #region public GameObject
    public UILabel m_WorldCupWinnerLabel;
    public ProfilePicture m_WinnerPicture;
    public UILabel m_WinnerName;
    public UILabel m_WinnerScore;
    public UILabel m_YouHaveWinALabel;
    public UICounterLabel m_UserPrice;
    public UISprite m_RewardPicture;
    public UILabel m_UserWinCategoryLabel;
    public UILabel m_UserRanking;
    public UISprite m_UserRankBackground;
    public ProfileIcon m_PlayerProfile;
    public UILabel m_UserName;
    public UILabel m_UserScore;
    public LabelButton m_ClaimYourPrizeButton;
    public UIWidget m_ContinueButtonContainer;
    public LabelButton m_ContinueButton;
    public Animator m_RewardAnimator;

    public Transform m_BottomPopoutContainer;

    public UIWidget m_WorldWinnerContainer;
    public UILabel m_HighScoreLabel;
    public UILabel m_UserRankingLabel;
    public UILabel m_ThisWeeksWinnerLabel;
    #endregion

    #region private keys
    private string mUserWinCategoryText;

    private const float POPOUT_IN_Y = -350f;
    private const float POPOUT_OUT_Y = -750f;

    private const float POPOUT_ANIM_DURATION = 0.25f;
    #endregion

    #region private
    /// <summary>
    /// Empty override: this view has nothing of its own to release.
    /// </summary>
    protected override void Destroy ()
    {
    }

    /// <summary>
    /// Populates every field of the popup when the view starts.
    /// </summary>
    protected override void OnStart()
    {
        DisplayPopup();
    }
    #endregion

    #region protected

    /// <summary>
    /// Controller cast to its concrete type so the click handlers can be bound; the as-cast yields
    /// null if a controller of another type is attached.
    /// </summary>
    private LeaderboardRewardPopupController TypedController
    {
        get { return mController as LeaderboardRewardPopupController; }
    }


    /// <summary>
    /// Sets only the fixed captions; the data-driven labels are filled in DisplayPopup.
    /// </summary>
    protected override void Localize ()
    {
        m_WorldCupWinnerLabel.text = EPopupStringId.GetString(EPopupStringId.POPUP_TITLE_WINNER_LEADERBOARD_REWARD);
        m_ClaimYourPrizeButton.Label.text = EPopupStringId.GetString(EPopupStringId.POPUP_BTN_CLAIM);
        m_YouHaveWinALabel.text = EPopupStringId.GetString(EPopupStringId.POPUP_YOU_HAVE_WIN_LABEL);
        m_UserRankingLabel.text = EPopupStringId.GetString(EPopupStringId.POPUP_RANKING);
        m_HighScoreLabel.text = EPopupStringId.GetString(EPopupStringId.POPUP_YOUR_HIGHEST_SCORE);
        m_ThisWeeksWinnerLabel.text = EPopupStringId.GetString(EPopupStringId.POPUP_THIS_WEEKS_WINNER);
        m_ContinueButton.Label.text = EGeneralStringId.GetString(EGeneralStringId.GENERAL_CONTINUE);
    }

	private void DisplayPopup()
    {
        // The as-cast gives null for any other data type, and every line below reads data without
        // a check, so the controller has to carry LeaderboardRewardPopupData.
        var data = mController.PopupData as LeaderboardRewardPopupData;

        m_WinnerPicture.Display(data.winnerFacebookId, data.winnerUserId, data.winnerLevel.ToString());

        m_WinnerName.text = data.winnerName;

        m_WinnerScore.text = LocalizationUtil.Format(data.winnerScore);

        // The local player's level is derived from current experience; both xp and level feed the
        // profile setup in either branch below.
        int xp = InventoryModule.Instance.UserExperience.Quantity;
        int level = InventoryModule.Instance.GetLevelFromExperience(xp);

        // Facebook users get their profile from the Facebook player; everyone else is built from
        // the database id, profile name and experience.
        if (FacebookModule.Instance.IsLoggedAsFacebookUser)
        {
            FacebookPlayer player = FacebookModule.Instance.User;
            m_PlayerProfile.SetData(player, level, false);
        }
        else
        {
            m_PlayerProfile.SetData(AuthenticationModule.Instance.UserDatabaseId, level, ProfileModule.Instance.UserName, xp, false);
        }
            
        m_UserName.text = data.userName;

        m_UserScore.text = LocalizationUtil.Format(data.userScore);

        m_UserRanking.text = data.userRank.ToString();

		// A trophy of -1 is replaced by category value 5 before the lookup; any other value is
		// narrowed to a byte and cast.
		ELeaderboardReward userReward = (ELeaderboardReward)(data.userCategoryTrophy != -1 ? (byte) data.userCategoryTrophy : 5);
        // The category's attribute supplies both the small rank-background sprite and the large
        // reward sprite.
        LeaderboardRewardAttribute attribute = userReward.GetAttribute<LeaderboardRewardAttribute>();

        m_UserRankBackground.spriteName = attribute.mSpriteName;
        m_RewardPicture.spriteName = attribute.mBigSpriteName;

        if(userReward == ELeaderboardReward.Unranked )
        {
            m_UserRankBackground.gameObject.SetActive(false);
        }

		// Text and color use the raw trophy value rather than userReward; only Bronze, Silver,
		// Gold and Champion produce text and a category color, anything else gets empty text and
		// the fallback color.
		m_UserWinCategoryLabel.text = GetCategoryString ((ELeaderboardReward)data.userCategoryTrophy);
		m_UserWinCategoryLabel.color = GetCategoryColor ((ELeaderboardReward)data.userCategoryTrophy);

		// Subscribes a handler that removes itself on the first slide-in completion, so it runs
		// once.
		OnTweenInComplete += OnTweenInCompleteActions;
        // The reward animator and continue button stay hidden until ShowRewardAnimation runs.
        m_RewardAnimator.gameObject.SetActive(false);
        m_ContinueButtonContainer.gameObject.SetActive (false);
    }

    /// <summary>
    /// Switches from the claim state to the reward state: the static reward picture, claim button
    /// and winner block are hidden, the prize counter is tweened from 0 to userPriceAmount over one
    /// second with linear easing (for 500, halfway through is 250), and the animator and continue
    /// button appear.
    /// </summary>
    public void ShowRewardAnimation()
    {
        m_RewardPicture.gameObject.SetActive(false);
        m_ClaimYourPrizeButton.gameObject.SetActive(false);

        var data = mController.PopupData as LeaderboardRewardPopupData;
        m_UserPrice.TweenValue(0, data.userPriceAmount, 1f, Ease.Linear);
        m_RewardAnimator.gameObject.SetActive(true);

        m_WorldWinnerContainer.gameObject.SetActive(false);

        m_ContinueButtonContainer.gameObject.SetActive (true);
	}

    /// <summary>
    /// Maps the four named categories to their localized prize names; any other value, Unranked
    /// included, takes the default branch and yields an empty string.
    /// </summary>
    private string GetCategoryString( ELeaderboardReward aCategoryReward )
    {
        switch (aCategoryReward)
        {
            case ELeaderboardReward.Bronze :
                return (EPopupStringId.GetString( EPopupStringId.POPUP_PRIZE_BRONZE ));
            case ELeaderboardReward.Silver :
                return (EPopupStringId.GetString(EPopupStringId.POPUP_PRIZE_SILVER));
            case ELeaderboardReward.Gold :
                return (EPopupStringId.GetString(EPopupStringId.POPUP_PRIZE_GOLD));
            case ELeaderboardReward.Champion :
                return (EPopupStringId.GetString(EPopupStringId.POPUP_PRIZE_CHAMPION));
            default :
                return string.Empty;
        }
    }

    /// <summary>
    /// Mirrors the cases of GetCategoryString and returns the inspector-set colors; any other
    /// value, Unranked included, takes the default branch.
    /// </summary>
    private Color GetCategoryColor( ELeaderboardReward aCategoryReward )
    {
        switch (aCategoryReward)
        {
            case ELeaderboardReward.Bronze:
                return (BRONZE);
            case ELeaderboardReward.Silver:
                return (SILVER);
            case ELeaderboardReward.Gold:
                return (GOLD);
            case ELeaderboardReward.Champion:
                return (CHAMPION);
            default:
                return new Color(255f, 255f, 255f);
        }
    }

    private void OnTweenInCompleteActions()
    {
        OnTweenInComplete -= OnTweenInCompleteActions;
    }

    #endregion

    /// <summary>
    /// Binds both buttons to the controller's handlers; UnregisterEvents can remove them again
    /// because delegates built from the same controller and method compare equal.
    /// </summary>
    protected override void RegisterEvents()
    {
        UIEventListener.Get(m_ClaimYourPrizeButton.gameObject).onClick += TypedController.OnClaimButtonClicked;
        UIEventListener.Get(m_ContinueButton.gameObject).onClick += TypedController.OnContinueButtonClicked;
    }

    protected override void UnregisterEvents()
    {
        UIEventListener.Get(m_ClaimYourPrizeButton.gameObject).onClick -= TypedController.OnClaimButtonClicked;
        UIEventListener.Get(m_ContinueButton.gameObject).onClick -= TypedController.OnContinueButtonClicked;
    }
}
