/*
 * Claims a campaign reward from the server and tells the user what was granted.
 * ClaimCampaignReward shows a waiter and sends the claim. On failure, OnCampaignClaimResponse
 * shows an error popup and reports false through OnCampaignClaimComplete. On success it snapshots
 * the coin count and each power-up quantity, then asks InventoryModule to refetch.
 * OnInventoryFetched then works out the reward as the difference between the refreshed inventory
 * and that snapshot, shows a reward popup, hides the waiter and reports true. The snapshot fields
 * and _campaignSource hold the state of one claim at a time between these calls.
 */
using FullSerializer;
using UnityEngine;
using System;

public class CampaignModule : AbstractModule<CampaignModule>
{
    /// <summary>
    /// Placeholders replaced in the localized success message and in the reward item text.
    /// </summary>
    private const string CAMPAIGN_REWARD_QUANTITY = "[quantity]";
    private const string CAMPAIGN_REWARD_ITEM = "[item]";
    private const string CAMPAIGN_REWARD_ITEM_PLURAL = "[s]";

    #region Members
    /// <summary>
    /// Overwritten by each ClaimCampaignReward call, and logged as a string with every power-up the
    /// claim grants.
    /// </summary>
    private ESwrveDeeplinks _campaignSource = ESwrveDeeplinks.campaignid;
    #endregion

    #region Public vars
    /// <summary>
    /// A public delegate field, not an event. It is called with false on every error path and with
    /// true only once the inventory refetch has completed.
    /// </summary>
    public System.Action<bool> OnCampaignClaimComplete;
    #endregion
    #region Private vars

    /// <summary>
    /// Coin quantity taken when the successful claim response arrives; it is later subtracted from
    /// the refreshed quantity.
    /// </summary>
    private int mUserCoins;
    /// <summary>
    /// A separate copy of the power-up quantities from that same moment, so the refetch cannot
    /// overwrite it.
    /// </summary>
    private IPowerUpCollection mUserPowerupCollection;
    #endregion

    #region Properties
    /// <summary>
    /// An auto-property that this class neither reads nor writes.
    /// </summary>
    public string CurrentUnclaimedCampaignId { get; set; }
    #endregion

    #region Public methods
    protected override void HandleModuleReady()
    { }
    protected override void HandleTemplateFilesUpdated()
    { }
    protected override void HandleUserSignedOut()
    { }
    #endregion

    #region Events

    public void ClaimCampaignReward(string aId, ESwrveDeeplinks rewardSource)
    {
        // The waiter stays up until DisplayError or OnInventoryFetched hides it.
        WaiterManager.Instance.DisplayWaiter(EScreens.Waiter.BasicWaiter);
        CampaignClaimRequest aRequest = new CampaignClaimRequest(aId);
        // Kept until the inventory arrives, where it labels each power-up grant in the log.
        _campaignSource = rewardSource;
        ServerComManager.Instance.Request<CampaignClaimResponse>(aRequest, OnCampaignClaimResponse);
    }

    /// <summary>
    /// Builds an error popup from a campaign string id, with an OK button and an error title. It
    /// also hides the basic waiter, so every failure path closes the waiter that
    /// ClaimCampaignReward opened.
    /// </summary>
    private void DisplayError(string aError)
    {
        GenericMessagePopupData aPopupData = new GenericMessagePopupData();
        aPopupData.ButtonLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_BTN_OK);
        aPopupData.MessageLocalizationId = ECampaignStringId.GetLocalizationId(aError);
        aPopupData.TitleLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_TITLE_ERROR);
        PopupManager.Instance.ShowPopup(aPopupData);
        WaiterManager.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);
    }

    private void OnCampaignClaimResponse(CampaignClaimResponse aServerResponse)
    {
        if (!aServerResponse.IsSuccess)
        {
            DisplayError(EPopupStringId.POPUP_LABEL_INTERRUPTMESSAGE1);
            RaiseCampaignComplete(false);
            return;
        }

        switch (aServerResponse.StatusCode)
        {
            case EResponseStatusCode.Success:
                {
                    // Subscribes before the fetch starts so its completion is caught.
                    // OnInventoryFetched removes the handler again.
                    InventoryModule.Instance.OnUserInventoryFetched += OnInventoryFetched;
                    // Taken before FetchUserInventory so the value predates the refresh.
                    mUserCoins = InventoryModule.Instance.UserCoins.Quantity;
                    Logger.Log(ELogCategory.Server, "   >>> OnCampaignClaimResponse Currency: " + mUserCoins);

                    // The quantities before the fetch: the inventory's own collection is updated in place by it.
                    PowerUpCollection l_PowerUpsBefore = new PowerUpCollection();
                    // Registers a quantity for every enum value, so the later lookup can find each
                    // type.
                    foreach (EPowerUpType eType in Enum.GetValues(typeof(EPowerUpType))) l_PowerUpsBefore.RegisterPowerUp(new PowerUp(eType, InventoryModule.Instance.PowerUps.GetPowerUpQuantity(eType)));
                    mUserPowerupCollection = l_PowerUpsBefore;
                    InventoryModule.Instance.FetchUserInventory();
                }
                break;

            case EResponseStatusCode.CampaignExpired:
                {
                    DisplayError(ECampaignStringId.CAMPAIGN_EXPIRED);
                    RaiseCampaignComplete(false);
                }
                break;

            case EResponseStatusCode.CampaignAlreadyClaimed:
                {
                    DisplayError(ECampaignStringId.CAMPAIGN_ALREADY_CLAIMED);
                    RaiseCampaignComplete(false);
                }
                break;

            // The two named codes share the default branch and show the generic CAMPAIGN_ERROR
            // message.
            case EResponseStatusCode.CampaignIdRequired:
            case EResponseStatusCode.CampaignDoesNotExist:
            default:
                {
                    DisplayError(ECampaignStringId.CAMPAIGN_ERROR);
                    RaiseCampaignComplete(false);
                }
                break;
        }
    }

    private void RaiseCampaignComplete(bool aSuccess)
    {
        if (OnCampaignClaimComplete != null)
        {
            OnCampaignClaimComplete(aSuccess);
        }
    }

    /// <summary>
    /// Coins are compared first. Any change sets the quantity to new minus old, for example 250
    /// after 200 gives 50, and power-ups are then not examined. Only when the coin count is
    /// unchanged are the power-ups scanned. Each type that grew overwrites the quantity and item,
    /// so the popup names the last such type in enum order.
    /// </summary>
    private void OnInventoryFetched(EInventoryErrorCode aCode)
    {
        Logger.Log(ELogCategory.Server, "   >>> OnInventoryFetched ");
        // Unsubscribes first so that later inventory fetches do not run this again.
        InventoryModule.Instance.OnUserInventoryFetched -= OnInventoryFetched;
        string aMessage = string.Empty;
        int aRewardQuantity = 0;
        string aRewardItem = string.Empty;
        Logger.Log(ELogCategory.Server, "   >>> OnInventoryFetched Currency: " + InventoryModule.Instance.UserCoins.Quantity);

        if (mUserCoins != InventoryModule.Instance.UserCoins.Quantity)
        {
            aRewardQuantity = InventoryModule.Instance.UserCoins.Quantity - mUserCoins;
            Logger.Log(ELogCategory.Server, "   >>> OnInventoryFetched Quantity: " + aRewardQuantity);
            aRewardItem = ECampaignStringId.GetString(ECampaignStringId.CAMPAIGN_REWARD_RINGO);
            Logger.Log(ELogCategory.Server, "   >>> OnInventoryFetched RewardItem: " + aRewardItem);
        }
        else
        {
            Array aEnumList = Enum.GetValues(typeof(EPowerUpType));
            foreach (EPowerUpType eType in aEnumList)
            {
                int tCurrentPowerup = InventoryModule.Instance.PowerUps.GetPowerUpQuantity(eType);
                int tInitialPowerUp = mUserPowerupCollection.GetPowerUpQuantity(eType);

                if (tCurrentPowerup > tInitialPowerUp)
                {
                    aRewardQuantity = tCurrentPowerup - tInitialPowerUp;

                    switch (eType)
                    {
                        case EPowerUpType.BlastTile:
                            aRewardItem = ECampaignStringId.GetString(ECampaignStringId.CAMPAIGN_REWARD_BLAST);
                            AdModule.Instance.PellaNoBI.LogPowerUpAdded(eType, aRewardQuantity, _campaignSource.ToString());
                            break;
                        case EPowerUpType.InstaSlingo:
                            aRewardItem = ECampaignStringId.GetString(ECampaignStringId.CAMPAIGN_REWARD_INSTA);
                            AdModule.Instance.PellaNoBI.LogPowerUpAdded(eType, aRewardQuantity, _campaignSource.ToString());
                            break;
                        case EPowerUpType.PointMultiplier:
                            aRewardItem = ECampaignStringId.GetString(ECampaignStringId.CAMPAIGN_REWARD_POINT);
                            AdModule.Instance.PellaNoBI.LogPowerUpAdded(eType, aRewardQuantity, _campaignSource.ToString());
                            break;
                        case EPowerUpType.SlingoVision:
                            aRewardItem = ECampaignStringId.GetString(ECampaignStringId.CAMPAIGN_REWARD_VISION);
                            AdModule.Instance.PellaNoBI.LogPowerUpAdded(eType, aRewardQuantity, _campaignSource.ToString());
                            break;
                        default:
                            // A type without its own case sets the quantity but leaves the item as
                            // it was.
                            Logger.Log(ELogCategory.Server, "   >>> OnInventoryFetched EPowerUpType not supported: " + eType, ELogLevel.Warning);
                            break;
                    }
                }
            }
        }

        // A popup appears only with a positive quantity and a non-empty item, so a drop in coins,
        // which gives a negative number, shows nothing. "[s]" becomes "s" for quantity 3 and is
        // removed for quantity 1. "[quantity]" and "[item]" are then filled into the message.
        if (aRewardQuantity > 0 && !string.Equals(aRewardItem, string.Empty))
        {
            aRewardItem = aRewardItem.Replace(CAMPAIGN_REWARD_ITEM_PLURAL, (aRewardQuantity > 1 ? "s" : string.Empty));
            aMessage = ECampaignStringId.GetString(ECampaignStringId.CAMPAIGN_SUCCESS);
            aMessage = aMessage.Replace(CAMPAIGN_REWARD_QUANTITY, aRewardQuantity.ToString());
            aMessage = aMessage.Replace(CAMPAIGN_REWARD_ITEM, aRewardItem);
            GenericMessagePopupData aPopupData = new GenericMessagePopupData();
            aPopupData.TitleLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_TITLE_CAMPAIGNREWARD);
            aPopupData.SpecificMessage = aMessage;
            aPopupData.ButtonLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_BTN_OK);
            PopupManager.Instance.ShowPopup(aPopupData);
        }
        // The waiter is hidden and true is reported whether or not a popup was shown.
        WaiterManager.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);
        RaiseCampaignComplete(true);
    }
    #endregion
}
