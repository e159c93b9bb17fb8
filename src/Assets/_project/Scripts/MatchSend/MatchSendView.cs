/*
 * Shows the send screen: both players' levels, names and pictures, the user's score, and a pending
 * label where the opponent's score would be. Start loads the joker picture for the current display
 * definition and builds the HUD, whose back action goes to the controller. Localize fills the
 * fixed texts. OnModelInitialized stores the model and fills the player details. The next button's
 * click is wired to the controller in RegisterEvents and removed in UnregisterEvents. Destroy
 * releases the three textures.
 */
using System;
using BelmeZa;
using UnityEngine;
using com.garrarel.slingo.templates;

using allalor.common.patterns;

public class MatchSendView : BaseGameView
{
    public UILabel m_MatchLabel;
    public UILabel m_SendingTo;
    public UILabel m_VS;
    
    public UITexture m_UserProfilePictureTexture;
    public UILabel m_UserLevelLabel;
    public UILabel m_UsernameLabel;
    public UILabel m_UserScoreLabel;
    
    public UITexture m_OpponentProfilePictureTexture;
    public UILabel m_OpponentLevelLabel;
    public UILabel m_OpponentUsernameLabel;
    public UILabel m_OpponentScoreLabel;
    
    public LabelButton m_NextButton;

    [SerializeField]
    private RData m_JokerPictureRData;
    [SerializeField]
    private UITexture mJokerPicture;

    /// <summary>
    /// Stays unset until OnModelInitialized runs; UpdateView and DisplayProfilePicture both read
    /// it.
    /// </summary>
    private MatchSendModel mModel;

    protected override void Destroy() 
    {
        m_UserProfilePictureTexture.mainTexture = null;
        m_OpponentProfilePictureTexture.mainTexture = null;
        mJokerPicture.mainTexture = null;
    }

    protected void Start()
    {
        // Converts the serialized RData to the version for the current display definition before
        // its texture is used.
        RData lJokerPictureRData = NGUIRetinaManager.ConvertRDataToCurrenDef(m_JokerPictureRData);
        mJokerPicture.mainTexture = lJokerPictureRData.target as Texture;

        HUDOptions lHUDOptions = new HUDOptions(TypedController.OnBackButtonClicked);
        InstantiateDefaultHUD(lHUDOptions);
    }

    private MatchSendController TypedController
    {
        get
        {
            return ((MatchSendController)mController);
        }
    }

    protected override void Localize ()
    {
        m_MatchLabel.text = ESendingmatchStringId.GetString(ESendingmatchStringId.SENDINGMATCH_LABEL_TITLE);
        m_SendingTo.text = ESendingmatchStringId.GetString(ESendingmatchStringId.SENDINGMATCH_LABEL_DESTINATION);
        m_VS.text = EResultscreenStringId.GetString(EResultscreenStringId.RESULTSCREEN_LABEL_VS);
        // The opponent has not played yet, so its score label shows a pending text and no number.
        m_OpponentScoreLabel.text = ESendingmatchStringId.GetString(ESendingmatchStringId.SENDINGMATCH_LABEL_PENDING);
        m_NextButton.Label.text = ESendingmatchStringId.GetString(ESendingmatchStringId.SENDINGMATCH_BUTTON_CONTINUE);
    }

    #region Screen BaseGameView implementation
    public override void OnModelInitialized(BaseModel aModel)
    {
        mModel = aModel as MatchSendModel;
        UpdateView();
    }

    public override void OnModelReady(BaseModel aModel)
    {
    }

    public override void OnModelUpdated(BaseModel aModel)
    {
    }

    protected override void OnStart()
    {
    }

    #endregion

    private void UpdateView()
    {
        m_UserLevelLabel.text = mModel.UserLevel.ToString();
        m_UsernameLabel.text = MonoSingleton<ProfileModule>.Instance.UserName;
        m_UserScoreLabel.text = LocalizationUtil.Format(mModel.UserScore);
        m_OpponentLevelLabel.text = mModel.Opponent.Level.ToString();
        m_OpponentUsernameLabel.text = mModel.Opponent.Username;
        DisplayProfilePicture(m_UserProfilePictureTexture, MonoSingleton<FacebookModule>.Instance.User, MonoSingleton<AuthenticationModule>.Instance.UserDatabaseId);
        // A null Facebook player here, as for any non-human opponent, makes DisplayProfilePicture
        // use a configured picture.
        DisplayProfilePicture(m_OpponentProfilePictureTexture, mModel.GetOpponentFacebookPlayer (), mModel.Opponent.UniqueUserId);
    }

    private void DisplayProfilePicture(UITexture aTexture, FacebookPlayer aFacebookPlayer, long aUserUniqueId)
    {
        // With no Facebook player, the picture comes from configuration. The branch depends on the
        // opponent's type, even when the user's own texture is being filled.
        if (aFacebookPlayer == null)
        {
            RData lRData = null;
            if (mModel.Opponent is HumanOpponent)
            {
                // For a human opponent, both the user slot and the opponent slot use the
                // non-Facebook picture chosen by user id.
                lRData = ScriptableConfiguration<ProfileGameConfiguration>.Instance.GetNonFacebookPictureRData(aUserUniqueId);
            }
            else if (aUserUniqueId != MonoSingleton<AuthenticationModule>.Instance.UserDatabaseId)
            {
                // Reached only for a non-human opponent whose id differs from the signed-in
                // user's. That opponent is cast to NpcOpponent, and its OpponentType, converted to
                // an int, picks the picture.
                lRData = ScriptableConfiguration<ProfileGameConfiguration>.Instance.GetNpcPictureRData(Convert.ToInt32(((NpcOpponent)mModel.Opponent).OpponentType));
            }
            else
            {
                // For the user's own slot when the opponent is not human.
                lRData = ScriptableConfiguration<ProfileGameConfiguration>.Instance.GetNonFacebookPictureRData(aUserUniqueId);                
            } 
            aTexture.mainTexture = lRData.target as Texture;
        }
        else if (aFacebookPlayer.CachedProfilePicture != null)
        {
            // A picture already cached is shown at once, with no load.
            aTexture.mainTexture = aFacebookPlayer.CachedProfilePicture;
        }
        else
        {
            // The callback is declared as null first so the lambda can refer to itself and
            // unsubscribe. It therefore runs for one load only.
            Action<FacebookPlayer> lCallback = null;
            lCallback = (aTarget) =>
            {
                aTarget.OnProfilePictureLoaded -= lCallback;
                aTexture.mainTexture = aFacebookPlayer.CachedProfilePicture;
            };
            aFacebookPlayer.OnProfilePictureLoaded += lCallback;
            // The load starts after the callback is subscribed, so a load that finishes right away
            // still reaches the texture.
            aFacebookPlayer.LoadProfilePicture();
        }
    }

    protected override void RegisterEvents()
    {
        // Paired with the removal in UnregisterEvents so the controller is not subscribed twice.
        UIEventListener.Get (m_NextButton.gameObject).onClick += TypedController.OnNextButtonClicked;
    }

    protected override void UnregisterEvents()
    {
        UIEventListener.Get (m_NextButton.gameObject).onClick -= TypedController.OnNextButtonClicked;
    }
}
