/*
 * Shows the level-up reward popup. On start it picks one of several prefab screens: index 0 for
 * rewards passed in the popup data, 1 for rewards configured for the next level, and 2 when the
 * level config has no entry for that level. Every list field is indexed by that choice. Reward
 * icons come from a pool and are parented into the chosen screen's container with a quantity
 * label. Localisation, the continue-button handler and the picture textures all use the same
 * index, so the choice must be made before anything reads it.
 */
using UnityEngine;
using System.Collections.Generic;
using allalor.common.patterns;
using com.garrarel.snowstorm.template;
using com.garrarel.slingo.templates;

[RequireComponent(typeof(RewardPopupController))]
public class RewardPopupView : PopupSlideView
{
    /// <summary>
    /// The lists below are indexed by mScreenToDisplay, so each needs an entry for every screen
    /// index that can be chosen, 0 to 2.
    /// </summary>
    public List<UIWidget> m_RewardScreenPanel;
    public List<UILabel> m_LevelUpLabel;
    public List<UILabel> m_CongratulationLabel;
    
    /// <summary>
    /// Unlike the lists, these two labels are single and shared by every screen.
    /// </summary>
    public UILabel m_NextLevelLabel;
    public UILabel m_YouEarnedLabel;
    
    public List<UILabel> m_LevelLabel;
    public List<LabelButton> m_ContinueButton;
    public List<Transform> m_RewardContainer;
    
    public BelmeZa.MultiSpriteBehavior m_CongratulationAnim;
    
    [SerializeField]
    private BelmeZa.RData m_JokerPictureRData;
    [SerializeField]
    private List<UITexture> mJokerPicture;
    [SerializeField]
    private BelmeZa.RData m_CherubPictureRData;
    [SerializeField]
    private List<UITexture> mCherubPicture;
    
    /// <summary>
    /// Screen index set by DisplayRewards; it is left unchanged when the next level's entry has an
    /// empty reward list.
    /// </summary>
    private int mScreenToDisplay;
    
    private const string REWARDS_PREFABS_PATH = "Prefabs/Common/Rewards";
    private const string REWARDS_COINS_NAME   = "CoinsReward";
    private const string REWARDS_EXPERIENCE_NAME  = "ExperienceReward";

    private RewardPopupData mPopupData;
    #region Override

    /// <summary>
    /// Releases the textures that OnStart assigned on the same screen index.
    /// </summary>
    protected override void Destroy ()
    {
        mJokerPicture[mScreenToDisplay].mainTexture = null;
        mCherubPicture[mScreenToDisplay].mainTexture = null;
    }

    protected override void OnStart ()
    {
        // Must be read before DisplayRewards, which reads RewardList from it.
        mPopupData = mController.PopupData as RewardPopupData;
        
        // Runs first because it sets mScreenToDisplay, which every following line uses to pick the
        // screen.
        DisplayRewards();
        m_RewardScreenPanel[mScreenToDisplay].gameObject.SetActive(true);
        // Shows the level being reached: a user at level 4 sees 5. This is the same +1 as the
        // template lookup in DisplayRewards.
        m_LevelLabel[mScreenToDisplay].text = (BelmeZa.MonoSingleton<InventoryModule>.Instance.GetUserLevel() + 1).ToString();
        m_ContinueButton[mScreenToDisplay].GetComponent<SlingoUIButton>().SetCustomClickSoundId(ESoundId.MenuChallengeSendMsg);

        Localize();

        // Each configured picture reference is converted to the current display definition before
        // its target is used; a target that is not a Texture gives null.
        BelmeZa.RData tRdata = NGUIRetinaManager.ConvertRDataToCurrenDef(m_JokerPictureRData);
        mJokerPicture[mScreenToDisplay].mainTexture = tRdata.target as Texture;

        tRdata = NGUIRetinaManager.ConvertRDataToCurrenDef(m_CherubPictureRData);
        mCherubPicture[mScreenToDisplay].mainTexture = tRdata.target as Texture;
    }


    private RewardPopupController TypedController
    {
        // Yields null if the controller is not a RewardPopupController, because of the as cast.
        get { return mController as RewardPopupController; }
    }

    protected override void Localize()
    {
        m_LevelUpLabel[mScreenToDisplay].text = EResultscreenStringId.GetString(EResultscreenStringId.RESULTSCREEN_LABEL_LEVELUP);
        m_CongratulationLabel[mScreenToDisplay].text = EResultscreenStringId.GetString(EResultscreenStringId.RESULTSCREEN_LABEL_GRATZ);
        m_ContinueButton[mScreenToDisplay].Label.text = EResultscreenStringId.GetString(EResultscreenStringId.RESULTSCREEN_BUTTON_CONTINUE);
        
        m_YouEarnedLabel.text = EResultscreenStringId.GetString(EResultscreenStringId.RESULTSCREEN_LABEL_EARNED);
        m_NextLevelLabel.text = EResultscreenStringId.GetString(EResultscreenStringId.RESULTSCREEN_LABEL_NEXTLEVEL);
        
    }

    protected override void RegisterEvents()
    {
        // Register and unregister use the same index, so the handler is removed from the button it
        // was added to as long as mScreenToDisplay is unchanged in between.
        UIEventListener.Get(m_ContinueButton[mScreenToDisplay].gameObject).onClick += TypedController.OnCloseClicked;
    }

    protected override void UnregisterEvents()
    {
        UIEventListener.Get(m_ContinueButton[mScreenToDisplay].gameObject).onClick -= TypedController.OnCloseClicked;
    }

    #endregion

    /// <summary>
    /// Shows the congratulation animation, plays it once with the level-up sound, and hooks
    /// RemoveFirework on its last frame to hide it again.
    /// </summary>
    public void DisplayCongratulationAnim()
    {
        m_CongratulationAnim.gameObject.SetActive(true);
        m_CongratulationAnim.AddLastFrameTriggeredEvent(RemoveFirework);
        m_CongratulationAnim.Play(BelmeZa.AnimationController.PlayMode.PLAYMODE_ONCE);
        BelmeZa.MonoSingleton<BelmeZa.AudioManager>.Instance.PlaySound(ESoundId.MenuLevelUp);
    }

    private void RemoveFirework()
    {
        // Unhooks itself first so each DisplayCongratulationAnim call leaves one handler and
        // replays do not stack them.
        m_CongratulationAnim.RemoveLastFrameTriggeredEvent(RemoveFirework);
        m_CongratulationAnim.gameObject.SetActive(false);
    }

    /// <summary>
    /// Decides the screen index and fills that screen's reward container.
    /// </summary>
    private void DisplayRewards()
    {
        // A null RewardList counts as empty.
        int tRewardCount = mPopupData.RewardList != null ? mPopupData.RewardList.Count : 0;
        if (tRewardCount > 0)
        {
            mScreenToDisplay = 0;
            for (int j = 0; j < tRewardCount; ++j)
            {
                InventoryItem tReward = mPopupData.RewardList[j];
                ConfigureRewardDisplay(tReward);
            }
        }
        else
        {
            // Falls back to the level config and looks for the entry whose level equals the user
            // level plus one, e.g. level 7 for a user at level 6.
            List<LevelupRewardsTemplate> tLevelUpRewardList = TemplateManager.Instance.GetFirstTemplate<LevelConfig>().levelupRewards;
            LevelupRewardsTemplate tLevelUpRewards = tLevelUpRewardList.Find((LevelupRewardsTemplate reward) =>
            {
                return reward.level == BelmeZa.MonoSingleton<InventoryModule>.Instance.GetUserLevel() + 1;
            });
            if (tLevelUpRewards != null)
            {
                List<ItemTemplate> items = tLevelUpRewards.rewards;
                int tNbRewards = items.Count;
                // An entry with no rewards shows no icons and does not set the screen index.
                if (tNbRewards > 0)
                {
                    mScreenToDisplay = 1;
                    for (int j = 0; j < tNbRewards; j++)
                    {
                        InventoryItem tInventoryItem = new InventoryItem();
                        // Each template entry is copied into a new InventoryItem, and its id is
                        // cast to byte before becoming an EItemTemplateId.
                        tInventoryItem.ItemTemplateId = (EItemTemplateId)(byte)items[j].id;
                        tInventoryItem.Quantity = items[j].amount;

                        ConfigureRewardDisplay(tInventoryItem);
                    }
                }
            }
            else
            {
                // With no level-up entry at all, screen 2 is shown without reward icons.
                mScreenToDisplay = 2;
            }
        }
    }

    /// <summary>
    /// Picks a pooled prefab by reward type, parents it into the current screen's container and
    /// sets its quantity text.
    /// </summary>
    private void ConfigureRewardDisplay(InventoryItem aReward)
    {
        GameObject tInstance = null;

        switch (aReward.ItemTemplateId)
        {
            case EItemTemplateId.RINGO:
                BelmeZa.RData tCoinsRData = SlingoPoolManager.Instance.GetRData(REWARDS_PREFABS_PATH, REWARDS_COINS_NAME, typeof(GameObject));
                tInstance = SlingoPoolManager.Instance.PopupPool.GetInstance(tCoinsRData, m_RewardContainer[mScreenToDisplay]);
                break;
            case EItemTemplateId.XP:
                BelmeZa.RData tXpRData = SlingoPoolManager.Instance.GetRData(REWARDS_PREFABS_PATH, REWARDS_EXPERIENCE_NAME, typeof(GameObject));
                tInstance = SlingoPoolManager.Instance.PopupPool.GetInstance(tXpRData, m_RewardContainer[mScreenToDisplay]);
                break;
            case EItemTemplateId.SLINGO_VISION:
            case EItemTemplateId.CHERUBS_ARROWS:
            case EItemTemplateId.DEVILS_LUCK:
            case EItemTemplateId.INSTANT_SLINGO:
                // The four power-up item ids are cast directly to EPowerUpType to find their icon,
                // which relies on both enums sharing numeric values for these members.
                BelmeZa.RData tPowerupRData = ScriptableConfiguration<PowerUpGameConfiguration>.Instance.GetPowerUpIconRData((EPowerUpType)aReward.ItemTemplateId);
                tInstance = SlingoPoolManager.Instance.PopupPool.GetInstance(tPowerupRData, m_RewardContainer[mScreenToDisplay]);
                break;
            default:
                // Unsupported types log a warning and leave tInstance null, so no icon or label
                // appears.
                Logger.Log(ELogCategory.Rewards, "Reward type not supported ('" + aReward.ItemTemplateId + "').", ELogLevel.Warning);
                break;
        }
        
        if (tInstance != null)
        {
            // Expects the prefab to have a child named QuantityLabel with a UILabel; a quantity of
            // 3 shows "x3".
            UILabel tQuantityLabel = tInstance.GetChild("QuantityLabel").GetComponent<UILabel>();
            tQuantityLabel.text = "x" + aReward.Quantity;
        }
    }
} 
