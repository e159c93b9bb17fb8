using BelmeZa;
using com.garrarel.slingo.templates;
using com.garrarel.snowstorm.template;
using allalor.common.patterns;

/// <summary>
/// MatchResult screen model.
/// </summary>
public class MatchResultModel : BaseModel 
{
    #region Private Members

    private bool mIsChallengeCreatedByUser = false;
    private IOpponent mOpponent;
    private int mUserScore = 0;
    private int mOpponentScore = 0;
    private int mRetryCost = 0;
    private bool mIsFakeClaimRewards = false;

    #endregion

    #region Base Class Implementation (BaseModel)

    protected override void Destroy()
    {
        mOpponent = null;
    }

    /// <summary>
    /// The active challenge must be a OneVsOneChallenge. Otherwise challenge is null and the next
    /// lines throw.
    /// </summary>
    public override void Initialize() {
        OneVsOneChallenge challenge = ChallengeModule.Instance.ChallengeFlowController.ActiveChallenge as OneVsOneChallenge;
        mIsFakeClaimRewards = false;
        mOpponent = challenge.Opponent;
        mUserScore = challenge.UserScore;
        mOpponentScore = challenge.GetOpponentScore(mOpponent);
        // With no valid opponent score or opponent id, the opponent score becomes 90% of the user
        // score. A user score of 1000 gives 900, and a score of 0 or less gives 0. The user
        // therefore never scores below the opponent, and retry stays unavailable.
        if ((mOpponentScore < 0 || challenge.Opponent.UniqueUserId <= 0) && !mIsFakeClaimRewards) {
            mOpponentScore = mUserScore > 0 ? System.Convert.ToInt32(mUserScore * 0.9) : 0;
        }
        mIsChallengeCreatedByUser = challenge.IsChallengeCreatedByUser;
        mRetryCost = TemplateManager.Instance.GetFirstTemplate<RetryConfiguration>().cost;
    }

    #endregion

    #region Public Members

    /// <summary>
    /// Boolean to flag when we don't want to call the server to claim rewards, but we want to notify the player about the result with no further effect.
    /// </summary>
    public bool IsFakeClaimRewards { get { return mIsFakeClaimRewards; } }

    /// <summary>
    /// Flag to check if the challenge has been created by the user.
    /// </summary>
    public bool IsChallengeCreatedByUser { get { return mIsChallengeCreatedByUser; } }
    
    /// <summary>
    /// The opponent the user has played against.
    /// </summary>
    public IOpponent Opponent { get { return mOpponent; } }

    /// <summary>
    /// The user score.
    /// </summary>
    public int UserScore { get { return mUserScore; } }

    /// <summary>
    /// The opponent score.
    /// </summary>
    public int OpponentScore { get { return mOpponentScore; } }

    /// <summary>
    /// The cost of retrying the challenge if user did not win.
    /// </summary>
    public int RetryCost { get { return mRetryCost; } }

    /// <summary>
    /// Check if retry is available
    /// </summary>
    public bool IsRetryAvailable { get { return mIsFakeClaimRewards ? false : (mUserScore < mOpponentScore); } }

    /// <summary>
    /// The level of the current user.
    /// </summary>
    public int UserLevel { get { return MonoSingleton<InventoryModule>.Instance.GetUserLevel(); } }

    #endregion

    #region Public Methods

    /// <summary>
    /// Returns null for a non-human opponent or one without a Facebook id.
    /// </summary>
    public FacebookPlayer GetOpponentFacebookPlayer() {
        string opponentFacebookId = string.Empty;
        if (mOpponent is HumanOpponent) {
            opponentFacebookId = ((HumanOpponent)mOpponent).FacebookId;
        }
        if (string.IsNullOrEmpty(opponentFacebookId)) {
            return null;
        }
        return MonoSingleton<FacebookModule>.Instance.CacheFacebookPlayer(opponentFacebookId, string.Empty, string.Empty);
    }
    
    #endregion
}
