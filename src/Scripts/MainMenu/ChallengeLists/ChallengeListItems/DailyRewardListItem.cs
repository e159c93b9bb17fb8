/*
 * Drives the daily reward row. When the profile reports the reward ready it shows a closed chest
 * with a claim button; otherwise it shows the powerup view with the button hidden. A claim click
 * subscribes to the profile's claim result and asks the handler to claim. On success a coroutine
 * plays a coin or powerup animation per server reward, counts up the coin label and waits for the
 * longest animation. It then resets the visuals and raises OnDailyRewardClaimFinished. The
 * language-change subscription lasts from unpool to pool.
 */
using UnityEngine;
using Debug = BelmeZa.Debug;
using System;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;

public class DailyRewardListItem : ScrollableRenderer
{
    # region properties

    #region Serialized Items

    [SerializeField]
    private UILabel _amountLabel;

    [SerializeField]
    private LabelButton _dailyRewardButton;

    [Header("Chest Animations")]
    [SerializeField]
    private GameObject _chest;
    [SerializeField]
    private Animator _chestAnimator;

    [Header("Ringo Animations")]
    [SerializeField]
    private List<RingoAnimationBox> _ringoBoxes;

    [Header("Powerup Animations")]
    [SerializeField]
    private GameObject _powerup;
    [SerializeField]
    private Animator _powerupAnimator;
    [SerializeField]
    private DailyRewardPowerupSpriteModifier _powerupSprite;
    #endregion

    #region Private Members

    private IChallengeScrollListHandler _handler;
    private bool _isAnimating;
    /// <summary>
    /// Only ever raised through Math.Max and not reset in this class, so it holds the largest
    /// duration computed so far on this instance.
    /// </summary>
    private float _animationTime;
    #endregion

    #region Public Actions
    public Action OnDailyRewardClaimFinished;
    #endregion

    # endregion

    # region Unity-Style Methods

    protected override void OnDestroy()
    {
        _amountLabel = null;
        _dailyRewardButton = null;
        _handler = null;
        base.OnDestroy();
    }

    protected override void Start()
    {
        base.Start();

        // Localize itself calls UpdateContent, so the content is refreshed twice on start.
        Localize();
        UpdateContent();
    }

    #endregion

    private void OnActiveLanguageChanged()
    {
        Localize();
    }

    private void Localize()
    {
        // The amount label shows placeholder text until a claim fills it; UpdateContent clears it
        // when the reward is not ready.
        _amountLabel.text = EMainmenuStringId.GetString(EMainmenuStringId.MAINMENU_LABEL_DAILYREWARD_UNKNOWN);
        UpdateContent();
    }

    private void ToggleDailyRewardButton(bool aIsEnabled)
    {
        if (_dailyRewardButton != null)
        {
            _dailyRewardButton.IsEnabled = aIsEnabled;

            // Only the button is null-checked; the button is assumed to carry a TweenScale
            // component.
            var tween = _dailyRewardButton.GetComponent<TweenScale>();
            tween.enabled = aIsEnabled;
        }
    }

    private void UpdateContent()
    {
        if (MonoSingleton<ProfileModule>.Instance.IsDailyRewardReady())
        {
            _chest.SetActive(true);
            _powerup.SetActive(false);
            _ringoBoxes.ForEach(item => ToggleRingos(item, false));
            _chestAnimator.Play("BoxIdle");

            ToggleDailyRewardButton(true);
            _dailyRewardButton.gameObject.SetActive(true);
            _dailyRewardButton.Label.text = EMainmenuStringId.GetString(EMainmenuStringId.MAINMENU_LABEL_CLAIM_BUTTON);
        }
        else
        {
            _chest.SetActive(false);
            _powerup.SetActive(true);
            ToggleDailyRewardButton(false);
            _dailyRewardButton.gameObject.SetActive(false);
            _amountLabel.text = string.Empty;
            _dailyRewardButton.Label.text = EMainmenuStringId.GetString(EMainmenuStringId.MAINMENU_LABEL_CLAIMED_BUTTON);
        }
    }

    private static void ToggleRingos(RingoAnimationBox box, bool isActive)
    {
        box.Ringos.SetActive(isActive);
    }

    #region Custom Getters
    public bool IsAnimating
    {
        get { return _isAnimating; }
    }
    #endregion

    #region Network Events

    private void OnDailyRewardClaimed(EProfileErrorCode aResult, List<InventoryItem> serverRewards)
    {
        // On failure the subscription is dropped and the animating flag is cleared here; on
        // success the coroutine unsubscribes instead.
        if (aResult != EProfileErrorCode.Success)
        {
            BelmeZa.MonoSingleton<ProfileModule>.Instance.OnDailyRewardClaimed -= OnDailyRewardClaimed;
            _isAnimating = false;
            return;
        }

        StartCoroutine(StartDailyRewardClaimProcess(serverRewards));
    }

    private IEnumerator StartDailyRewardClaimProcess(List<InventoryItem> serverRewards)
    {
        _isAnimating = true;

        BelmeZa.MonoSingleton<ProfileModule>.Instance.OnDailyRewardClaimed -= OnDailyRewardClaimed;

        MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.PurchaseConfirm);
        ToggleDailyRewardButton(false);
        _chestAnimator.SetBool("claim", true);

        _amountLabel.text = string.Empty;

        // The coin animation runs before its count-up starts, so _animationTime already includes
        // the coin clip length when it is passed. A powerup handled later may still raise
        // _animationTime; the final wait picks that up, but a count-up already running does not.
        foreach (var reward in serverRewards)
        {
            switch (reward.ItemTemplateId)
            {
                case EItemTemplateId.RINGO:
                    DoCoinRewardAnimation(reward);
                    // The count-up is delayed by half of the current animation time, so the
                    // numbers start rolling midway through.
                    StartCoroutine(IncrementCurrencyDisplay(_animationTime, reward.Quantity, _animationTime / 2));
                    break;

                case EItemTemplateId.SLINGO_VISION:
                case EItemTemplateId.CHERUBS_ARROWS:
                case EItemTemplateId.DEVILS_LUCK:
                case EItemTemplateId.INSTANT_SLINGO:
                    DoPowerupRewardAnimation(reward);
                    break;
                default:
                    Debug.LogWarning("Unsupported Daily Reward List type : " + reward.ItemTemplateId.ToString());
                    break;
            }
        }

        // Waits for the longest animation across all rewards before hiding them and signalling
        // completion.
        yield return new WaitForSeconds(_animationTime);

        ResetAnimations();
        if (OnDailyRewardClaimFinished != null)
        {
            OnDailyRewardClaimFinished();
        }
        yield return null;
    }

    #region Animations

    /// <summary>
    /// Picks the qualifying box with the highest threshold whatever the list order. With thresholds
    /// 100, 500 and 1000 and a reward of 600, 100 is taken, then replaced by 500, and 1000 is
    /// skipped. If no box qualifies, the new instance is returned unchanged.
    /// </summary>
    private RingoAnimationBox DetermineRingoAnimation(InventoryItem reward)
    {
        var ringoAnimation = new RingoAnimationBox();

        foreach (var box in _ringoBoxes)
        {
            if (reward.Quantity >= box.MinimumCoinThreshold && ringoAnimation.MinimumCoinThreshold < box.MinimumCoinThreshold)
            {
                ringoAnimation = box;
            }
        }
        return ringoAnimation;
    }

    private void DoCoinRewardAnimation(InventoryItem coins)
    {
        RingoAnimationBox ringoAnimationChosen;

        // A zero or negative coin reward plays nothing and leaves _animationTime unchanged.
        if (coins.Quantity > 0)
        {
            ringoAnimationChosen = DetermineRingoAnimation(coins);
        }
        else
        {
            return;
        }

        for (int i = 0; i < _ringoBoxes.Count; i++)
        {
            //base off animation name
            if (_ringoBoxes[i].AnimationName == ringoAnimationChosen.AnimationName)
            {
                // Only the first box whose animation name matches the chosen one is played;
                // matching is by name, not by reference.
                _ringoBoxes[i].Ringos.SetActive(true);
                _ringoBoxes[i].RingoAnimator.Play(_ringoBoxes[i].AnimationName);
                // The duration is the summed length of every clip in the animator's controller,
                // not only the state being played.
                _animationTime = Math.Max(_animationTime, DetermineAnimationLength(_ringoBoxes[i].RingoAnimator.runtimeAnimatorController.animationClips));
                _dailyRewardButton.Label.text = EMainmenuStringId.GetString(EMainmenuStringId.MAINMENU_LABEL_CLAIMED_BUTTON);
                break;
            }
        }
    }

    private void DoPowerupRewardAnimation(InventoryItem powerup)
    {
        _powerupSprite.UpdatePowerupSprite(powerup.ItemTemplateId);
        _powerup.SetActive(true);
        // The sprite is set first so every listed image shows this powerup's icon; the animator
        // parameter then receives the reward quantity.
        _powerupAnimator.SetInteger("NumberOfPowerups", powerup.Quantity);
        _animationTime = Math.Max(_animationTime, DetermineAnimationLength(_powerupAnimator.runtimeAnimatorController.animationClips));
    }

    private IEnumerator IncrementCurrencyDisplay(float animLength, int coinAmount, float startDelay)
    {
        float current = 0;
        float increment = 0;
        int speed = 4;

        // Sizes each step so the count finishes in a quarter of animLength. With 1000 coins,
        // animLength 2 and a 0.02 s frame, 2 / 0.08 = 25 steps of 40 each. Time.deltaTime is read
        // only once, on the frame the coroutine starts.
        increment = coinAmount / (animLength / (Time.deltaTime * speed));

        //delay the numbers counting up if greater than the starting delay
        if (animLength > startDelay)
        {
            yield return new WaitForSeconds(startDelay);
            animLength -= startDelay;
        }

        //the actual incremenation
        while (animLength > 0)
        {
            current += increment;
            // Clamping stops the last steps from overshooting the total; in the example above the
            // label stays at 1000 for the rest of the loop.
            current = Mathf.Clamp(current, 0, coinAmount);

            _amountLabel.text = current.ToString("N0");
            animLength -= Time.deltaTime;

            yield return new WaitForSeconds(Time.deltaTime);
        }
        // Writes the exact total at the end, in case the float steps stop short of it.
        _amountLabel.text = coinAmount.ToString("N0");
    }

    /// <summary>
    /// Adds up clip lengths, e.g. clips of 1.0 s and 0.5 s give 1.5 s.
    /// </summary>
    private float DetermineAnimationLength(AnimationClip[] clips)
    {
        float time = 0;
        foreach (var clip in clips)
        {
            time += clip.length;
        }
        return time;
    }

    private void ResetAnimations()
    {
        _powerup.SetActive(false);
        for (int i = 0; i < _ringoBoxes.Count; i++)
        {
            _ringoBoxes[i].Ringos.SetActive(false);
        }
        _isAnimating = false;
    }
    #endregion

    #endregion

    #region Events

    #region Pooling

    public override void OnUnPool(object a_DataModel)
    {
        MainMenuView.ScrollListItemData data = a_DataModel as MainMenuView.ScrollListItemData;

        // The data model must be a MainMenuView.ScrollListItemData; any other type makes data null
        // and this line throws.
        _handler = data.Handler;

        base.OnUnPool(a_DataModel);

        // Subscribed here and removed in OnPool, so only rows in use react to language changes.
        LocalizerManager.Instance.OnActiveLanguageChanged += OnActiveLanguageChanged;
    }

    public override void OnPool()
    {
        base.OnPool();

        LocalizerManager.Instance.OnActiveLanguageChanged -= OnActiveLanguageChanged;
    }
    #endregion

    #region Gui Events

    public void OnClaimRewardButtonClicked()
    {
        _isAnimating = true;
        MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.PurchaseConfirm);

        // Subscribing before the request means a result raised during ClaimDailyReward is still
        // received; OnDailyRewardClaimed unsubscribes on failure, and the coroutine unsubscribes
        // on success.
        BelmeZa.MonoSingleton<ProfileModule>.Instance.OnDailyRewardClaimed += OnDailyRewardClaimed;

        _handler.ClaimDailyReward();

    }

    #endregion

    #endregion
}
