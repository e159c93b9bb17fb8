/*
 * Holds at most one active AbstractChallengeFlow, forwards screen requests to it, and serves as
 * its IChallengeFlowHandler. Flows are built by reflection from the type their EChallengeType maps
 * to, each receiving a Random or Friend flow-data object. Every new flow replaces the stored
 * reference and resets the retry flag. Results come back through OnHandleChallengeReady, re-raised
 * as OnChallengeReady, through OnChallengeConfirmed, and through OnHandleChallengeEnded, which
 * destroys and drops the flow. Queued level-up rewards are kept here until they are consumed or
 * the user signs out.
 */
using System;
using System.Collections.Generic;
using allalor.common.patterns;
using BelmeZa;

public class ChallengeFlowController : IChallengeFlowController, IChallengeFlowHandler {
    public event Action<EChallengeErrorCode> OnChallengeReady;
    public event Action<EChallengeErrorCode, List<InventoryItem>> OnChallengeConfirmed;

    /// <summary>
    /// Null when no challenge is in progress; most forwarding methods check it before use.
    /// </summary>
    private AbstractChallengeFlow mActiveChallengeFlow;

    /// <summary>
    /// Set by RetryChallenge and reset only when CreateChallengeFlow builds the next flow.
    /// </summary>
    private bool mIsRetried;

    private FlowServerResultData mServerData;

    /// <summary>
    /// Replaced by QueueLevelUpRewards and cleared by ConsumeQueuedLevelUpRewards and sign-out.
    /// </summary>
    private List<InventoryItem> mQueuedLevelUpRewardList = new List<InventoryItem>();

    #region Properties

    public AbstractChallenge ActiveChallenge {
        get { return mActiveChallengeFlow != null ? mActiveChallengeFlow.Challenge : null; }
    }

    public bool IsQueuedLevelUpRewards {
        get { return mQueuedLevelUpRewardList.Count != 0; }
    }

    public List<InventoryItem> QueuedLevelUpRewardList {
        get { return mQueuedLevelUpRewardList.Clone(); }
    }

    public bool IsRetried {
        get {
            return mIsRetried;
        }
    }
    #endregion Properties

    public void ConsumeQueuedLevelUpRewards() {
        mQueuedLevelUpRewardList.Clear();
    }

    public void CreateRandomChallenge() {
        var data = new RandomChallengeFlowData();
        CreateRandomChallenge(data);
    }

    /// <summary>
    /// Replaces the current flow reference and starts creation; completion is reported later
    /// through the handler callbacks.
    /// </summary>
    public void CreateRandomChallenge(RandomChallengeFlowData aChallengeData) {
        mActiveChallengeFlow = CreateChallengeFlow(EChallengeType.Random, aChallengeData);
        mActiveChallengeFlow.CreateChallenge();
    }

    public void CreateFriendChallenge() {
        var data = new FriendChallengeFlowData();
        CreateFriendChallenge(data);
    }

    /// <summary>
    /// Wraps the friend id in FriendChallengeFlowData so the Friend flow can target that friend.
    /// </summary>
    public void CreateFriendChallenge(string aFriendFacebookId) {
        var data = new FriendChallengeFlowData();
        data.SpecificFacebookFriendId = aFriendFacebookId;
        CreateFriendChallenge(data);
    }

    public void CreateFriendChallenge(FriendChallengeFlowData aChallengeData) {
        mActiveChallengeFlow = CreateChallengeFlow(EChallengeType.Friend, aChallengeData);
        mActiveChallengeFlow.CreateChallenge();
    }

    /// <summary>
    /// A missing entry or an unsupported type raises InvalidChallenge at once without building a
    /// flow, so any previous flow stays stored. Successful acceptance is reported later through
    /// OnHandleChallengeReady.
    /// </summary>
    public void AcceptChallenge(int aChallengeId) {
        ChallengeEntry challenge = ChallengeModule.Instance.GetChallengeById(aChallengeId);

        if (challenge == null) {
            RaiseChallengeReady(EChallengeErrorCode.InvalidChallenge);
            return;
        }

        // ChallengeType
        switch (challenge.ChallengeType) {
        case EChallengeType.Random:
            mActiveChallengeFlow = CreateChallengeFlow(challenge.ChallengeType, new RandomChallengeFlowData());
            mActiveChallengeFlow.AcceptChallenge(challenge);
            break;

        case EChallengeType.Friend:
            mActiveChallengeFlow = CreateChallengeFlow(challenge.ChallengeType, new FriendChallengeFlowData());
            mActiveChallengeFlow.AcceptChallenge(challenge);
            break;

        default:
            RaiseChallengeReady(EChallengeErrorCode.InvalidChallenge);
            break;
        }
    }

    public void LaunchChallenge(EScreens.Game aBackContext) {
        if (mActiveChallengeFlow != null) {
            mActiveChallengeFlow.LaunchChallenge(aBackContext);
        }
    }

    public void EndChallenge() {
        if (mActiveChallengeFlow != null) {
            mActiveChallengeFlow.EndChallenge();
        }
    }

    /// <summary>
    /// The flag is set before forwarding, so the flow and readers of IsRetried both see it during
    /// the retry.
    /// </summary>
    public void RetryChallenge() {
        if (mActiveChallengeFlow != null) {
            mIsRetried = true;
            mActiveChallengeFlow.RetryChallenge();
        }
    }

    public void ConfirmSendChallenge() {
        if (mActiveChallengeFlow != null) {
            mActiveChallengeFlow.ConfirmSendChallenge();
        }
    }

    /// <summary>
    /// Subscribes before starting completion so a reply raised during the call still reaches
    /// OnChallengeCompleteConfirmed.
    /// </summary>
    public void ConfirmCompleteChallenge() {
        if (mActiveChallengeFlow != null) {
            mActiveChallengeFlow.OnChallengeConfirmed += OnChallengeCompleteConfirmed;
            mActiveChallengeFlow.ConfirmCompleteChallenge();
        }
    }

    private void OnChallengeCompleteConfirmed(EChallengeErrorCode code, List<InventoryItem> aRewardsList) {
        if (mActiveChallengeFlow != null) {
            mActiveChallengeFlow.OnChallengeConfirmed -= OnChallengeCompleteConfirmed;
        }

        RaiseChallengeComplete(code, aRewardsList);
    }

    /// <summary>
    /// The creator is asked to cancel and anyone else to forfeit. Both branches go through
    /// ActiveChallenge, so an active flow is required.
    /// </summary>
    public void CancelOrForfeitWithPermission() {
        if (ActiveChallenge.IsChallengeCreatedByUser) {
            mActiveChallengeFlow.CancelChallengeWithPermission();
        } else {
            mActiveChallengeFlow.ForfeitChallengeWithPermission();
        }
    }

    #region IChallengeFlowHandler

    public void OnHandleChallengeReady(EChallengeErrorCode aErrorCode) {
        RaiseChallengeReady(aErrorCode);
    }

    /// <summary>
    /// Called by the flow from CloseChallenge and OnLevelRewardsPopupClosed; Destroy also releases
    /// the flow's challenge.
    /// </summary>
    public void OnHandleChallengeEnded() {
        mActiveChallengeFlow.Destroy();
        mActiveChallengeFlow = null;
    }

    #endregion

    /// <summary>
    /// Destroys any active flow and drops all queued rewards so nothing carries over to the next
    /// user.
    /// </summary>
    public void HandleUserSignedOut() {
        if (mActiveChallengeFlow != null) {
            mActiveChallengeFlow.Destroy();
            mActiveChallengeFlow = null;
        }

        mQueuedLevelUpRewardList.Clear();
    }

    /// <summary>
    /// Stores the caller's list reference itself and replaces any earlier queue rather than
    /// merging.
    /// </summary>
    public void QueueLevelUpRewards(List<InventoryItem> aLevelUpRewardList)
    {
        mQueuedLevelUpRewardList = aLevelUpRewardList;
    }

    /// <summary>
    /// GetChallengeFlowType maps the type to a concrete flow class, and Activator passes the data
    /// object to its constructor. The handler is set before returning so callers can start the flow
    /// immediately.
    /// </summary>
    private AbstractChallengeFlow CreateChallengeFlow(EChallengeType aChallengeType,
        AbstractChallengeFlowData aChallengeFlowData) {
        mIsRetried = false;
        Type challengeFlowType = aChallengeType.GetChallengeFlowType();
        AbstractChallengeFlow challengeFlow =
            Activator.CreateInstance(challengeFlowType, new object[] { aChallengeFlowData }) as AbstractChallengeFlow;
        challengeFlow.ChallengeFlowHandler = this;

        return challengeFlow;
    }

    #region Events

    private void RaiseChallengeReady(EChallengeErrorCode aChallengeErrorCode) {
        if (OnChallengeReady != null) {
            OnChallengeReady(aChallengeErrorCode);
        }
    }

    private void RaiseChallengeComplete(EChallengeErrorCode aCode, List<InventoryItem> aRewardsList)
    {
        if (OnChallengeConfirmed != null)
        {
            OnChallengeConfirmed(aCode, aRewardsList);
        }
    }

    #endregion Events

    /// <summary>
    /// With no active flow there is nothing to expire, so it reports true.
    /// </summary>
    public bool ExtendsChallenge()
    {
        if (mActiveChallengeFlow != null)
        {
            return mActiveChallengeFlow.ExtendsChallenge();
        }
        return true;
    }

    /// <summary>
    /// Builds and stores a Random flow but calls neither CreateChallenge nor AcceptChallenge on it.
    /// </summary>
    public void AcceptFakeChallenge()
    {
        mActiveChallengeFlow = CreateChallengeFlow(EChallengeType.Random, new RandomChallengeFlowData());
    }
}
