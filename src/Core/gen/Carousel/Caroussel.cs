/*
 * Shows the four leaderboard reward tiers as a swipeable row of icons. CreateCaroussel clones one
 * icon per tier, and every change of the front tier re-tweens all icons to slots taken from
 * m_TransformReference. A press on this object arms a swipe, OnUpdate reads the first touch each
 * frame, and a horizontal move of more than 15 pixels shifts the front icon by one. New swipes are
 * locked through mIsSwipeInProgress until the last icon's scale tween ends, which then writes the
 * front tier's title and reward into the labels. CreateCaroussel must run before any swipe, since
 * it fills the icon list and registers the listeners.
 */
using UnityEngine;
using System.Collections.Generic;
using BelmeZa;
using allalor.common.patterns;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class Caroussel : UnityBehaviour, IUpdatable
{
    public static int REWARD_OBJECT_SIZE = 300;
    public static int NUMBERS_REWARDS_TIERS = 4;

    private const string REWARDS_PREFABS_PATH = "Prefabs/Common/Rewards";
    private const string REWARDS_COINS_NAME = "CoinsReward";

    /// <summary>
    /// Read by index 0 to NUMBERS_REWARDS_TIERS - 1, so it needs at least that many entries, each
    /// with a target prefab that carries a UISprite.
    /// </summary>
    public List<RData> m_SlingoRewardIcon;

    //Text containing label for title and ringo amount
    public UILabel m_TitlePrize;
    public UILabel m_RingoAmount;

	//Transform Reference containing position for display
	public List<Transform> m_TransformReference;

    //Internal Reference to already instantiated Icons
    private List<UISprite> mCarousselElement;

    /// <summary>
    /// Index of the tier shown in front, kept between 0 and NUMBERS_REWARDS_TIERS - 1 by the swipe
    /// methods.
    /// </summary>
    protected int mCurrentElementInFront;

    //Variable used for swiping.
    protected Vector3 mTouchPosition;
    /// <summary>
    /// Set by a press and cleared after one swipe step or on release, so a single drag moves the
    /// row by one tier only.
    /// </summary>
    protected bool mIsSwiping;
    /// <summary>
    /// True while the layout tweens run; presses are ignored until OnSwipeComplete clears it.
    /// </summary>
    protected bool mIsSwipeInProgress;

    protected Vector3 mCurrentPosition;

    /// <summary>
    /// Tint for icons not in front. As public fields these are serialized by Unity, so inspector
    /// values can replace the initializers.
    /// </summary>
    public Color DARK_ICON = new Color(0.25f, 0.25f, 0.25f, 0.55f);
    public Color WHITE = new Color(1.0f, 1.0f, 1.0f, 1.0f);

	/// <summary>
	/// Detaches from the update loop and the press listener before base cleanup, so neither calls
	/// back into a destroyed object.
	/// </summary>
	protected override void OnDestroy ()
	{
        MonoSingleton<UpdateManager>.Instance.Unregister(this);
        UnregisterEvents();
        base.OnDestroy();
	}

	public void CreateCaroussel()
	{
        mCarousselElement = new List<UISprite>();

        for (int i = 0; i < Caroussel.NUMBERS_REWARDS_TIERS; i++)
        {
            // Each clone starts at the origin with this object's rotation; UpdateCarousselVisual
            // then moves it to its slot.
            GameObject l_Object = (GameObject)UnityEngine.Object.Instantiate(m_SlingoRewardIcon[i].target, new Vector3(), this.transform.rotation);
            l_Object.ChangeParent(this.transform, false);
          
            mCarousselElement.Add(l_Object.GetComponent<UISprite>());
        }

        // Tier 0 starts in front, so the first labels show tier 0 once the opening tweens finish.
        mCurrentElementInFront = 0;

        //Update visual for first launch.
        UpdateCarousselVisual();

		// Listeners are hooked only after the icon list exists, because a swipe dereferences it.
		RegisterEvents();
        MonoSingleton<UpdateManager>.Instance.Register(this);
	}

    /// <summary>
    /// Maps tier index 0 to 3 to the matching reward of the first LeaderboardConfig template, which
    /// is fetched again on each call; any other index gives -1.
    /// </summary>
    private int GetReward(int i)
    {
        switch (i)
        {
            case 0:
                return Singleton<com.garrarel.snowstorm.template.TemplateManager>.Instance.GetFirstTemplate<com.garrarel.slingo.templates.LeaderboardConfig>().tier1RingoReward;
            case 1:
                return Singleton<com.garrarel.snowstorm.template.TemplateManager>.Instance.GetFirstTemplate<com.garrarel.slingo.templates.LeaderboardConfig>().tier2RingoReward;
            case 2:
                return Singleton<com.garrarel.snowstorm.template.TemplateManager>.Instance.GetFirstTemplate<com.garrarel.slingo.templates.LeaderboardConfig>().tier3RingoReward;
            case 3:
                return Singleton<com.garrarel.snowstorm.template.TemplateManager>.Instance.GetFirstTemplate<com.garrarel.slingo.templates.LeaderboardConfig>().tier4RingoReward;
            default:
                return -1;
        }
    }

    /// <summary>
    /// Same mapping as GetReward, but for each tier's lower rank bound, which OnSwipeComplete uses
    /// as the title.
    /// </summary>
    public int GetTier(int i)
    {
        switch (i)
        {
            case 0:
                return Singleton<com.garrarel.snowstorm.template.TemplateManager>.Instance.GetFirstTemplate<com.garrarel.slingo.templates.LeaderboardConfig>().tier1LowerBound;
            case 1:
                return Singleton<com.garrarel.snowstorm.template.TemplateManager>.Instance.GetFirstTemplate<com.garrarel.slingo.templates.LeaderboardConfig>().tier2LowerBound;
            case 2:
                return Singleton<com.garrarel.snowstorm.template.TemplateManager>.Instance.GetFirstTemplate<com.garrarel.slingo.templates.LeaderboardConfig>().tier3LowerBound;
            case 3:
                return Singleton<com.garrarel.snowstorm.template.TemplateManager>.Instance.GetFirstTemplate<com.garrarel.slingo.templates.LeaderboardConfig>().tier4LowerBound;
            default:
                return -1;
        }
    }

    #region Update

    //Update element visual, Place Icons, set size and depth and manage swipes.
    private void UpdateCarousselVisual()
    {
        // Locks out new presses until the tweens finish.
        mIsSwipeInProgress = true;
        for (int n = 0; n < Caroussel.NUMBERS_REWARDS_TIERS; n++)
        {
            // The slot for icon n is its distance from the front icon, offset by 2 and clamped to
            // 0..4, so the front icon always lands in slot 2. With front 0, icons 0, 1, 2 and 3
            // get slots 2, 1, 0 and -1 clamped to 0, so icons 2 and 3 share slot 0. With front 3
            // they get 5 clamped to 4, then 4, 3 and 2.
            int l_LocalCaroussel = this.mCurrentElementInFront - n + 2;
            l_LocalCaroussel = (l_LocalCaroussel > 4) ? 4 : l_LocalCaroussel;
            l_LocalCaroussel = (l_LocalCaroussel < 0) ? 0 : l_LocalCaroussel;

            // The front icon is tweened to full white and depth 5, so it draws over the dimmed
            // icons at depth 1.
            if (this.mCurrentElementInFront == n)
            {
                TweenParms l_TweenColor = new TweenParms().AutoKill(true).Prop("color", WHITE).Ease(EaseType.EaseInExpo);
                HOTween.To(mCarousselElement[n], 0.35f, l_TweenColor);

                TweenParms l_TweenDepth = new TweenParms().AutoKill(true).Prop("depth", 5).Ease(EaseType.EaseInExpo);
                HOTween.To(mCarousselElement[n], 0.35f, l_TweenDepth);
            }
            else
            {
                TweenParms l_TweenColor = new TweenParms().AutoKill(true).Prop("color", DARK_ICON).Ease(EaseType.EaseInExpo);
                HOTween.To(mCarousselElement[n], 0.35f, l_TweenColor);

                TweenParms l_TweenDepth = new TweenParms().AutoKill(true).Prop("depth", 1).Ease(EaseType.EaseInExpo);
                HOTween.To(mCarousselElement[n], 0.35f, l_TweenDepth);
            }

            TweenParms l_TweenPosition = new TweenParms().AutoKill(true).Prop("localPosition", m_TransformReference[l_LocalCaroussel].transform.localPosition).Ease(EaseType.EaseInExpo);
            HOTween.To(mCarousselElement[n].transform, 0.35f, l_TweenPosition);

            TweenParms l_TweenScale = new TweenParms().AutoKill(true).Prop("localScale", m_TransformReference[l_LocalCaroussel].transform.localScale).Ease(EaseType.EaseInExpo);

            // All tweens last 0.35 seconds, so the last icon's scale tween stands for the end of
            // the whole layout change and fires OnSwipeComplete once.
            if (n == Caroussel.NUMBERS_REWARDS_TIERS - 1)
            {
                l_TweenScale.OnComplete(OnSwipeComplete);
            }

            HOTween.To(mCarousselElement[n].transform, 0.35f, l_TweenScale);
        }
    }
    #endregion

    #region Swipe Management

    /// <summary>
    /// Called through UpdateManager once CreateCaroussel has registered this object; it polls
    /// touches for swipe steps.
    /// </summary>
    public void OnUpdate()
    {
        ManageSwipeTouches();
    }

	//Manage UI-Swipe for Devices without touchSreen
	private void ManageSwipeClicks()
	{
		if (Input.GetMouseButton(0))
		{
			//This will be ignored if still in swipe mode
			if (mIsSwiping)
			{
				//Find mouse direction
				Vector3 l_Direction = Input.mousePosition - mTouchPosition;
				mTouchPosition = Input.mousePosition;
				
				if (l_Direction.x < -15.0f)
				{
					mIsSwiping = false;
					SwipeLeft();
				}
				else if (l_Direction.x > 15.0f)
				{
					mIsSwiping = false;
					SwipeRight();
				}
			}
		}
		else if (Input.GetMouseButtonUp(0))
		{
			mIsSwiping = false;
		}
	}

    private void ManageSwipeTouches()
    {
        // Only the first touch counts; any further fingers are ignored.
        if (Input.touches.Length == 0)
            return;

        var mtouch = Input.touches[0];
        if (mtouch.phase == TouchPhase.Moved)
        {
            //This will be ignored if still in swipe mode
            if (mIsSwiping)
            {
                //Find touch direction
                Vector3 l_TouchPosition = new Vector3(mtouch.position.x, mtouch.position.y, 0);
                // Movement is measured from the last sampled point, not from the press point, so
                // the 15-pixel threshold applies per Moved event. A slow drag that moves less than
                // 15 pixels between events never triggers a swipe.
                Vector3 l_Direction = l_TouchPosition - mTouchPosition;
                mTouchPosition = l_TouchPosition;

                // Moving left advances to the next tier, and moving right goes back one.
                if (l_Direction.x < -15.0f)
                {
                    mIsSwiping = false;
                    SwipeLeft();
                }
                else if (l_Direction.x > 15.0f)
                {
                    mIsSwiping = false;
                    SwipeRight();
                }
            }
        }
        else if (mtouch.phase == TouchPhase.Ended)
        {
            mIsSwiping = false;
        }
    }

	/// <summary>
	/// Arms a swipe on press, while releases and presses during a running layout tween are ignored.
	/// The start point comes from Input.mousePosition and is then replaced by touch positions as
	/// the finger moves.
	/// </summary>
	private void OnBackgroundPressed(GameObject aGameObject, bool aIsPressed)
	{
		if (!aIsPressed)
        {
			return;
        }

        if (mIsSwipeInProgress)
        {
            return;
        }

		mIsSwiping = true;
		mTouchPosition = Input.mousePosition;
	}

    //Add 1 to ElementInFront before updating visual
    private void SwipeLeft()
    {
        // Clamped at the last tier, so swiping past the end re-runs the tweens without moving the
        // row.
        mCurrentElementInFront = mCurrentElementInFront+1;
        mCurrentElementInFront = (mCurrentElementInFront > Caroussel.NUMBERS_REWARDS_TIERS - 1) ? Caroussel.NUMBERS_REWARDS_TIERS - 1 : mCurrentElementInFront;
        UpdateCarousselVisual();
    }

    //Remove 1 to ElementInFront before updating visual
    private void SwipeRight()
    {
        // Clamped at tier 0 in the same way.
        mCurrentElementInFront = mCurrentElementInFront-1;
        mCurrentElementInFront = (mCurrentElementInFront < 0) ? 0 : mCurrentElementInFront;
        UpdateCarousselVisual();
    }

    //Lock swipe action and update data
    private void OnSwipeComplete()
    {
        // A lower bound of 1 means first place and gets its own localized title; any other bound
        // shows as "TOP n", so a bound of 10 shows "TOP 10".
        int l_Value = GetTier(mCurrentElementInFront);
        if (l_Value == 1)
            m_TitlePrize.text = ELeaderboardStringId.GetString(ELeaderboardStringId.LEADERBOARD_FIRST_PLACE);
        else
            m_TitlePrize.text = "TOP " + GetTier(mCurrentElementInFront);
        m_RingoAmount.text = LocalizationUtil.Format(GetReward(mCurrentElementInFront));
        // Clearing the lock here, after the labels are set, lets the next press start a swipe.
        mIsSwipeInProgress = false;
    }
    #endregion

    #region Private Method

    private void RegisterEvents()
    {
        // The press listener sits on this object, so presses on the carousel background arm the
        // swipe.
        UIEventListener.Get(this.gameObject).onPress += OnBackgroundPressed;
    }

    private void UnregisterEvents()
    {
        UIEventListener.Get(this.gameObject).onPress -= OnBackgroundPressed;
    }

    #endregion
}
