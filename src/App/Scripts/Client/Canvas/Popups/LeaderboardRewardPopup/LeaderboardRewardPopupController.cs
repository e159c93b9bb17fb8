/*
 * Runs the leaderboard reward popup. Claim sets the result to Okay, requests the rewards from
 * LeaderboardModule and starts the view's reward animation straight away, without waiting for the
 * reply. A successful reply adds the rewards to the inventory and logs them through
 * AdModule.PellaNoBI; a failed one shows a generic error. Continue slides the popup out.
 */
using UnityEngine;

using BelmeZa;

/// <summary>
/// LeaderboardReward popup controller.
/// Responds to user input and returns an EPopupResult.
/// The EPopupResult of the specific popup must be checked to perfom the correct action.
/// </summary>
[RequireComponent(typeof(LeaderboardRewardPopupView))]
public class LeaderboardRewardPopupController : PopupSlideController
{
	#region Exposed

	#endregion

	#region Non-exposed

	#endregion

    #region Buttons

    public void OnClaimButtonClicked(GameObject aGameObject)
    {
        mPopupResult = EPopupResult.Okay;

        FetchLeaderboardRewards();

        (mView as LeaderboardRewardPopupView).ShowRewardAnimation();
    }

    public void OnContinueButtonClicked(GameObject aGameObject)
    {
        TweenOut();
    }

    #endregion

    #region Queries
    private void FetchLeaderboardRewards()
    {
		// Subscribing before the call catches a reply even if it comes back during
		// FetchLeaderboardRewards, and the handler unsubscribes itself so each fetch is handled
		// once.
		MonoSingleton<LeaderboardModule>.Instance.OnLeaderboardRewardsFetched += OnLeaderboardRewardsFetched;
		MonoSingleton<LeaderboardModule>.Instance.FetchLeaderboardRewards();
    }

	private void OnLeaderboardRewardsFetched(ELeaderboardErrorCode aErrorCode)
    {
		MonoSingleton<LeaderboardModule>.Instance.OnLeaderboardRewardsFetched -= OnLeaderboardRewardsFetched;

        if(aErrorCode == ELeaderboardErrorCode.Success)
        {
			MonoSingleton<InventoryModule>.Instance.AddInventoryItems(MonoSingleton<LeaderboardModule>.Instance.LeaderboardRewards, EGHBIString.SourceLeaderboard);
			MonoSingleton<AdModule>.Instance.PellaNoBI.LogAddedInventory(MonoSingleton<LeaderboardModule>.Instance.LeaderboardRewards, EGHBIString.SourceLeaderboard);
        }
        else
        {
			MonoSingleton<PopupManager>.Instance.DisplayGenericError();
        }
    }

	#endregion
	#region Unity.PopupSlideController Impl

	protected override void OnTweenInComplete()
	{
		base.OnTweenInComplete();

		// An auto-close timer starts only when the popup has settled in Wait and AutoCloseDuration
		// is above zero; with 0 it stays open until a button is used.
		if ( mPopupModel.SlideState == PopupSlideModel.ESlideState.Wait && mPopupData.AutoCloseDuration > 0f )
		{
			MonoSingleton<AppManager>.Instance.DelayCall(AutomaticallyClosePopup, mPopupData.AutoCloseDuration);
		}
	}

	private void AutomaticallyClosePopup()
	{
		// The state is checked again when the timer fires, so a popup the player has already
		// closed is not slid out a second time.
		if ( mPopupModel != null && mPopupModel.SlideState == PopupSlideModel.ESlideState.Wait )
		{
			mPopupResult = mPopupData.AutoClosePopupResult;
			TweenOut();
		}
	}
	#endregion
}
