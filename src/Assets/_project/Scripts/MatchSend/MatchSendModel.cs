/*
 * Takes a snapshot of the active one-vs-one challenge when Initialize runs and exposes it as
 * read-only values for the send view. It stores who created the challenge, the opponent, both
 * scores and the configured retry cost. The user level and the opponent's Facebook player are
 * looked up each time they are read, not stored.
 */
using BelmeZa;

using com.garrarel.slingo.templates;

using allalor.common.patterns;
using com.garrarel.snowstorm.template;

public class MatchSendModel : BaseModel
{
    private bool mIsChallengeCreatedByUser;
    private IOpponent mOpponent;
    private int mUserScore;
    private int mOpponentScore;
    private int mRetryCost;

    protected override void Destroy()
    {
        mOpponent = null;
    }

    public override void Initialize()
    {
        OneVsOneChallenge activeChallenge = ChallengeModule.Instance.ChallengeFlowController.ActiveChallenge as OneVsOneChallenge;

        mIsChallengeCreatedByUser = activeChallenge.IsChallengeCreatedByUser;
        mOpponent = activeChallenge.Opponent;
        mUserScore = activeChallenge.UserScore;
        // For a challenge the user created, the opponent score is set to 0 and not looked up.
        if (mIsChallengeCreatedByUser) {
            mOpponentScore = 0;
        } else {
            mOpponentScore = activeChallenge.GetOpponentScore(mOpponent);
        }

        mRetryCost = TemplateManager.Instance.GetFirstTemplate<RetryConfiguration>().cost;
    }

    public bool IsChallengeCreatedByUser
    {
        get
        {
            return mIsChallengeCreatedByUser;
        }
    }

    public IOpponent Opponent
    {
        get
        {
            return mOpponent;
        }
    }

    public int UserScore
    {
        get
        {
            return mUserScore;
        }
    }

    public int OpponentScore
    {
        get
        {
            return mOpponentScore;
        }
    }

    public int RetryCost
    {
        get
        {
            return mRetryCost;
        }
    }

    public bool IsRetryAvailable
    {
        get
        {
            // This is true only when the user scored strictly less. With user 500 and opponent 800
            // it is true, and a tie gives false. A user-created challenge has an opponent score of
            // 0, so with non-negative scores it gives false.
            return mUserScore < mOpponentScore;
        }
    }

    public int UserLevel
    {
        get
        {
            return MonoSingleton<InventoryModule>.Instance.GetUserLevel();
        }
    }

    public FacebookPlayer GetOpponentFacebookPlayer ()
    {
        // A non-human opponent gets an empty id, so the method returns null without touching the
        // Facebook cache.
        string lFacebookId = mOpponent is HumanOpponent ? ((HumanOpponent) mOpponent).FacebookId : string.Empty;
        if(string.IsNullOrEmpty(lFacebookId))
            return null;

        return MonoSingleton<FacebookModule>.Instance.CacheFacebookPlayer(lFacebookId, string.Empty, string.Empty);
    }
}
