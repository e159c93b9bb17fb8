/*
 * Claims rewarded-video ad rewards from the server and reports the outcome through
 * OnAdRewardClaimComplete. ClaimAdReward shows a waiter and sends the request. On success the
 * response handler records the daily view count and refetches the inventory; otherwise it shows an
 * error popup. On each path the waiter is hidden and the event is raised once.
 */
using UnityEngine;
using com.garrarel.slingo.templates;
using com.garrarel.snowstorm.template;
using allalor.common.patterns;
using allalor.localization.driver.messaging;
using BelmeZa;

/// <summary>
///
/// This module handles ad rewards displayed to users such as AdColony and AdMob
/// video server callback requests are through this module
///
/// </summary>
public class RewardAdModule : AbstractModule<RewardAdModule> {
	/// <summary>
	/// Receives true only after the inventory refetch completes, and false on any server failure or
	/// error status.
	/// </summary>
	public System.Action<bool>	OnAdRewardClaimComplete;

	protected override void HandleModuleReady(){}
	protected override void HandleTemplateFilesUpdated(){}
	protected override void HandleUserSignedOut(){}

#region reward Video Claims

	/// <summary>
	/// Claims the reward video.
	/// </summary>
	/// <param name="aId">The rewarded video ID request type.</param>
	public void			ClaimAdReward(EAdMobRewardedVideoRequestType aId){
		// DisplayError or OnInventoryFetched hides the waiter, depending on the outcome.
		WaiterManager.Instance.DisplayWaiter(EScreens.Waiter.BasicWaiter);

		// The request type is sent as its enum name.
		ClaimAdRewardRequest tClaimRewardRequest 				= new ClaimAdRewardRequest(aId.ToString());
		ServerComManager.Instance.Request<ClaimAdRewardResponse>(tClaimRewardRequest,OnClaimAdRewardResponse);
	}

	public AdRewardRewardTemplate GetAdReward(EAdMobRewardedVideoRequestType aAdId)
	{
		// Uses the first AdRewardConfig template and matches a placement by the enum name,
		// returning null when none matches.
		var template = TemplateManagerExtensions.GetFirstTemplate<AdRewardConfig>( Singleton<TemplateManager>.Instance );
		var placement 								= template.adplacement.Find( x => x.name == aAdId.ToString() );
		if( placement != null ){
			return placement.reward;
		}
		return null;
	}

	/// <summary>
	/// Also hides the waiter, so each failure path needs only this call and the false notification.
	/// </summary>
	private void DisplayError( LocalizationId aMessageLocalizationId )
	{
		GenericMessagePopupData tGenericMessagePopupData 	= new GenericMessagePopupData();
		tGenericMessagePopupData.ButtonLocalizationId 		= EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_BTN_OK);
		tGenericMessagePopupData.MessageLocalizationId		=  aMessageLocalizationId;
		tGenericMessagePopupData.TitleLocalizationId 		= EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_TITLE_ERROR);
		PopupManager.Instance.ShowPopup(tGenericMessagePopupData);
		WaiterManager.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);

	}
	/// <summary>
	/// Response handler from server for Claiming a reward completion.
	/// On Success, update the inventory.
	/// </summary>
	/// <param name="aServerResponse">Server response.</param>
	private void OnClaimAdRewardResponse(ClaimAdRewardResponse aServerResponse)
	{
		// A failed request is handled before the status code is read.
		if(!aServerResponse.IsSuccess)
		{
			DisplayError(EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_LABEL_INTERRUPTMESSAGE1));
			RaiseAdRewardClaimComplete(false);
			return;
		}
			
		switch(aServerResponse.StatusCode){
		case EResponseStatusCode.Success:
			ProfileModule.Instance.UserProfile.RewardAdsConsumed = aServerResponse.DailyAdRewardViews;
			// Subscribing before the fetch ensures the callback is caught, and the handler
			// unsubscribes itself.
			InventoryModule.Instance.OnUserInventoryFetched += OnInventoryFetched;
			InventoryModule.Instance.FetchUserInventory( );
			break;
		case EResponseStatusCode.RewardAdDailyLimitReached:
			DisplayError(ERewardAdStringId.GetLocalizationId(ERewardAdStringId.REWARDAD_LIMITREACHED));
			RaiseAdRewardClaimComplete(false);
			break;
		default:
			DisplayError(EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_LABEL_SOMETHINGWENTWRONG));
			RaiseAdRewardClaimComplete(false);
			break;
		}
		return;
	}

	private void RaiseAdRewardClaimComplete(bool aSuccess){
		if(OnAdRewardClaimComplete != null){
			OnAdRewardClaimComplete(aSuccess);
		}
	}

	/// <summary>
	/// The fetch result code is not checked, so the claim is reported as successful whatever it is.
	/// </summary>
	private void OnInventoryFetched(EInventoryErrorCode aCode){
		WaiterManager.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);
		InventoryModule.Instance.OnUserInventoryFetched -= OnInventoryFetched;
		RaiseAdRewardClaimComplete(true);
	}

#endregion
}
