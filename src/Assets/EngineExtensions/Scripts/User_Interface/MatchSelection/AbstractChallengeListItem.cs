/*
 * Base class for a pooled row in the challenge scroll list. OnUnPool binds a ChallengeEntry, works
 * out the opponent from the local user's point of view, and calls the overridable UpdateContent,
 * while OnPool undoes this binding. Rows can swipe left by 300 units: ActivateSwipe records the
 * resting position and registers the row for per-frame OnUpdate polling. A press on m_SizorGuide
 * arms a swipe, and touch input then tweens the container left or back. One static flag can block
 * swiping on every row at once.
 */
using UnityEngine;
using Holoville.HOTween;
using BelmeZa;

public class AbstractChallengeListItem : ScrollableRenderer, IUpdatable
{
    public UIWidget m_SwipeContainer = null;
    public ProfileIcon m_ProfileIcon = null;

    /// <summary>
    /// Static, so BlockSwipe and UnblockSwipe affect every row's OnUpdate together.
    /// </summary>
    private static bool mIsSwipeBlocked = false;

    protected ChallengeEntry mChallengeEntry = null;
    protected IChallengeScrollListHandler mHandler = null;
    protected FacebookPlayer mFacebookPlayer = null;
    protected bool mIsUserTheSender = false;
    /// <summary>
    /// True once the row has committed to the left position, even while the tween toward it is
    /// still running.
    /// </summary>
    protected bool mIsSwipedLeft = false;
    protected Vector3 mTouchPosition;
    protected bool mIsSwiping = false;
    /// <summary>
    /// Set for the length of a swipe tween. It stops a background press from arming a new swipe
    /// until OnSwipeComplete clears it.
    /// </summary>
    protected bool mIsSwipeInProgress = false;
    protected Vector3 mSwipeBasePosition;

    protected override void OnDestroy()
    {
        LocalizerManager.Instance.OnActiveLanguageChanged -= OnActiveLanguageChanged;
        m_SwipeContainer = null;
        mChallengeEntry = null;
        mHandler = null;
        base.OnDestroy();
    }

    public void OnUpdate()
    {
        if (mIsSwipeBlocked)
        {
            return;
        }

        ManageSwipeTouches();
    }

    /// <summary>
    /// Mouse version of the touch handling. A click while swiped left sends the row back, and with
    /// the swipe armed, a drag of more than 15 pixels leftward in one frame swipes the row left.
    /// </summary>
    private void ManageSwipeClicks()
    {
        if (mIsSwipedLeft && !mIsSwiping && Input.GetMouseButtonDown(0))
        {
            SwipeRight();
        }
        else if (Input.GetMouseButton(0))
        {
            if (mIsSwiping)
            {
                Vector3 deltaTouchPosition = Input.mousePosition - mTouchPosition;
                mTouchPosition = Input.mousePosition;

                if (deltaTouchPosition.x < -15f)
                {
                    mIsSwiping = false;
                    SwipeLeft();
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            mIsSwiping = false;
        }
    }

    /// <summary>
    /// Only the first touch is read. A new touch on a swiped row sends it back, a new touch while a
    /// swipe is armed sends the row left, and a touch ending disarms the swipe.
    /// </summary>
    private void ManageSwipeTouches()
    {
        if (Input.touches.Length == 0)
        {
            return;
        }

        Touch touch = Input.touches[0];

        if (mIsSwipedLeft)
        {
            if (touch.phase == TouchPhase.Began)
            {
                SwipeRight();
            }
        }
        else if (touch.phase == TouchPhase.Began && mIsSwiping)
        {
            SwipeLeft();
        }

        if (touch.phase == TouchPhase.Ended)
        {
            mIsSwiping = false;
        }
    }

    public override void OnUnPool(object a_DataModel)
	{
		base.OnUnPool(a_DataModel);

		LocalizerManager.Instance.OnActiveLanguageChanged += OnActiveLanguageChanged;

		MainMenuView.ScrollListItemData listData = a_DataModel as MainMenuView.ScrollListItemData;

		this.mChallengeEntry = listData.ChallengeEntry;
		this.mHandler = listData.Handler;
		// Everything the row shows is taken from the other party: the receiver's fields when the
		// local user sent the challenge, otherwise the sender's.
		this.mIsUserTheSender = this.mChallengeEntry.IsUserSender(MonoSingleton<AuthenticationModule>.Instance.UserDatabaseId);
		this.mFacebookPlayer = this.GetChallengeFacebookPlayer();

		// A cached player with a UniqueId of 0 gets the opponent's id from the entry.
		if(this.mFacebookPlayer != null && this.mFacebookPlayer.UniqueId == 0)
		{
			this.mFacebookPlayer.UniqueId = this.GetUserUniqueId();
		}

		this.UpdateContent();
    }

	/// <summary>
	/// Clears the swipe flags and polling, kills any running tween, and restores the recorded
	/// resting position so a reused row starts unswiped.
	/// </summary>
	public override void OnPool()
	{
		base.OnPool();

        mIsSwipedLeft = false;
        mIsSwipeInProgress = false;

        this.DeactivateSwipe();

		LocalizerManager.Instance.OnActiveLanguageChanged -= OnActiveLanguageChanged;

        if (m_SwipeContainer != null && m_SwipeContainer.transform != null)
        {
            HOTween.Kill(m_SwipeContainer.transform);
            m_SwipeContainer.transform.localPosition = mSwipeBasePosition;
        }
	}

    public ChallengeEntry GetChallengeEntry()
    {
        return mChallengeEntry;
    }

    protected virtual void UpdateContent()
	{
	}

	/// <summary>
	/// Returns null when the opponent has no Facebook id. DisplayProfile then falls back to an NPC
	/// or human opponent.
	/// </summary>
	protected FacebookPlayer GetChallengeFacebookPlayer()
	{		
		string facebookId = this.mIsUserTheSender == true ? this.mChallengeEntry.ReceiverFacebookId : this.mChallengeEntry.SenderFacebookId;

		if(string.IsNullOrEmpty(facebookId) == true)
		{
			return null;
		}
		
        string firstName = this.mIsUserTheSender == true ? this.mChallengeEntry.ReceiverFirstName : this.mChallengeEntry.SenderFirstName;
        string lastName = this.mIsUserTheSender == true ? this.mChallengeEntry.ReceiverLastName : this.mChallengeEntry.SenderLastName;

        return MonoSingleton<FacebookModule>.Instance.CacheFacebookPlayer(facebookId, firstName, lastName);
    }

	protected string GetUsername()
	{
        if (this.mIsUserTheSender == true)
        {
            return UsernameUtil.FormatUsername(this.mChallengeEntry.ReceiverFirstName, this.mChallengeEntry.ReceiverLastName);
		}

        return UsernameUtil.FormatUsername(this.mChallengeEntry.SenderFirstName, this.mChallengeEntry.SenderLastName);
	}

	protected long GetUserUniqueId()
    {
		if (this.mIsUserTheSender == true)
        {
            return this.mChallengeEntry.ReceiverId;
		}

        return this.mChallengeEntry.SenderId;
    }

    protected void DisplayProfile()
    {
        int level = MonoSingleton<InventoryModule>.Instance.GetLevelFromExperience(mChallengeEntry.OpponentExperience);

        if (mFacebookPlayer != null)
        {
            this.m_ProfileIcon.SetData(mFacebookPlayer, level, false);
        }
        else
		{
			long uniqueId = this.GetUserUniqueId();
			IOpponent opponent = null;

			// An id of zero or less is shown as an NPC, labelled as a sent or received challenge
			// by direction. Any positive id is shown as a human opponent.
			if (uniqueId <= 0)
			{
				opponent = new NpcOpponent(this.GetUsername(), this.mIsUserTheSender == true ? NpcOpponent.NpcOpponentType.CHALLENGE_SENT : NpcOpponent.NpcOpponentType.CHALLENGE_RECEIVED);
			}
			else
			{
				opponent = new HumanOpponent(this.GetUsername(), null, uniqueId);
			}

			this.m_ProfileIcon.SetData(level, opponent, this.mChallengeEntry.OpponentExperience);
        }
    }

    protected void TimeUp()
    {
    }
        
    public static void BlockSwipe()
    {
        mIsSwipeBlocked = true;
    }

    public static void UnblockSwipe()
    {
        mIsSwipeBlocked = false;
    }

    /// <summary>
    /// Must run before swiping, since both swipe targets and OnPool's reset are measured from the
    /// position recorded here.
    /// </summary>
    public void ActivateSwipe()
    {        
        mSwipeBasePosition = m_SwipeContainer.transform.localPosition;

        MonoSingleton<UpdateManager>.Instance.Register(this);

        if (m_SizorGuide != null)
        {
            UIEventListener.Get(m_SizorGuide.gameObject).onPress += OnBackgroundPressed;
        }
    }
       
    public void DeactivateSwipe()
    {
        MonoSingleton<UpdateManager>.Instance.Unregister(this);

        if (m_SizorGuide != null)
        {
            UIEventListener.Get(m_SizorGuide.gameObject).onPress -= OnBackgroundPressed;
        }
    }

    /// <summary>
    /// Arms a swipe on press-down and records the pointer position. Release events are ignored, and
    /// so are presses during a running tween.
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
        
    /// <summary>
    /// Tweens the container 300 units left over 0.5s. The guard makes repeated calls do nothing
    /// while the row is already swiped.
    /// </summary>
    private void SwipeLeft()
    {
        if (mIsSwipedLeft)
        {
            return;
        }

        mIsSwipedLeft = true;
        mIsSwipeInProgress = true;

        TweenParms swipeParamaters = new TweenParms();
        swipeParamaters.AutoKill(true);
        swipeParamaters.Prop("localPosition", mSwipeBasePosition - new Vector3(300f, 0f, 0f));
        swipeParamaters.Ease(EaseType.EaseInExpo);
        swipeParamaters.OnComplete(OnSwipeComplete);
        HOTween.To(m_SwipeContainer.transform, 0.5f, swipeParamaters);        
    }
        
    private void SwipeRight()
    {
        if (!mIsSwipedLeft)
        {
            return;
        }

        mIsSwipedLeft = false;
        mIsSwipeInProgress = true;

        TweenParms swipeParamaters = new TweenParms();
        swipeParamaters.AutoKill(true);
        swipeParamaters.Prop("localPosition", mSwipeBasePosition);
        swipeParamaters.Ease(EaseType.EaseInExpo);
        swipeParamaters.OnComplete(OnSwipeComplete);
        HOTween.To(m_SwipeContainer.transform, 0.5f, swipeParamaters);         
    }

    private void OnSwipeComplete()
    {
        mIsSwipeInProgress = false;
    }

    protected virtual void Localize()
    {
    }

    private void OnActiveLanguageChanged()
    {
        Localize();
    }
}
