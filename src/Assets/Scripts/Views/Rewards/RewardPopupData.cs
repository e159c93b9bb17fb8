/*
 * Carries the list of inventory items to show and maps to the reward popup screen.
 */
using System.Collections.Generic;

public class RewardPopupData : AbstractPopupData
{
    public List<InventoryItem> RewardList;
    public override EScreens.Popup GetPopupType()
    {
        return EScreens.Popup.RewardPopupScreen;
    }
}
