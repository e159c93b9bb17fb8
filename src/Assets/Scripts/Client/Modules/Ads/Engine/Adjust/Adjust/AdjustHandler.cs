/*
 * Sends event tokens to the Adjust SDK, either plain, with revenue, or with revenue plus player,
 * product and quantity callback parameters. SetConfiguration must be called before any TrackEvent,
 * since each overload reads the enabled flag from it; AdModule supplies one with isEnabled set to
 * true. Each overload returns without sending when tracking is disabled or the token is null or
 * empty.
 */
using com.adjust.sdk;
using com.garrarel.slingo.templates;
using BelmeZa;
using UnityEngine;

public class AdjustHandler : UnityBehaviour
{
    private AdjustConfig mAdjustConfiguration;
    private AdjustSDKConfig mAdjustSDKConfiguration;

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public void SetConfiguration(AdjustSDKConfig aAdjustSDKConfiguration)
    {
        mAdjustSDKConfiguration = aAdjustSDKConfiguration;
    }

    public void TrackEvent(string aEventToken)
    {
        if(!mAdjustSDKConfiguration.isEnabled)
        {
            return;
        }

        if(string.IsNullOrEmpty(aEventToken))
        {
            return;
        }

        AdjustEvent tAdjustEvent = new AdjustEvent(aEventToken);        
        Adjust.trackEvent(tAdjustEvent);
    }

    public void TrackEvent(string aEventToken, double aRevenueAmount, string aCurrencyString)
    {
        if(!mAdjustSDKConfiguration.isEnabled)
        {
            return;
        }

        if(string.IsNullOrEmpty(aEventToken))
        {
            return;
        }

        AdjustEvent tAdjustEvent = new AdjustEvent(aEventToken);
        tAdjustEvent.setRevenue(aRevenueAmount, aCurrencyString);
        Adjust.trackEvent(tAdjustEvent);
    }

    public void TrackEvent(string aEventToken, double aRevenueAmount, string aCurrencyString, string aProductId, string aPlayerId)
    {
        if(!mAdjustSDKConfiguration.isEnabled)
        {
            return;
        }

        if(string.IsNullOrEmpty(aEventToken))
        {
            return;
        }

        AdjustEvent tAdjustEvent = new AdjustEvent(aEventToken);
        tAdjustEvent.setRevenue(aRevenueAmount, aCurrencyString);

        // Adds player and product ids as callback parameters and fixes quantity at "1" for every
        // event sent through this overload.
        tAdjustEvent.addCallbackParameter("playerID", aPlayerId);
        tAdjustEvent.addCallbackParameter("productID", aProductId);
        tAdjustEvent.addCallbackParameter("quantity", "1");

        Adjust.trackEvent(tAdjustEvent);
    }
}
