/*
 * Drives one cross-promotion button from remote attributes. SetAttributes copies known keys into
 * the serialized fields, and UpdateButton shows or hides the object. CheckAppInstalled asks the
 * Android package manager whether the promoted app can be launched, then picks the play or the
 * install campaign. CallSwrveCampaign sends the picked event and logs the click. Until
 * CheckAppInstalled runs, the button sends whatever _swrveEvent already held, or nothing when it
 * is empty.
 */
using UnityEngine;
using Debug = BelmeZa.Debug;
using System.Collections.Generic;
using BelmeZa;
public class CrossPromoHandler : MonoBehaviour
{


    #region Exposed variables (per promo)
    [SerializeField]
    private bool _enabled;
    [SerializeField]
    private string _bundleid;
    [SerializeField]
    private string _swrveinstallcampaign;
    [SerializeField]
    private string _swrveplaycampaign;
    [SerializeField]
    private string _swrveEvent;
    #endregion

    private Dictionary<string, string> attributes;

    public void SetAttributes(Dictionary<string, string> swrveAttributes) {
        attributes = swrveAttributes.Clone();

        // Keys are matched case-sensitively and unknown keys are ignored; no key sets _swrveEvent.
        foreach( KeyValuePair<string, string> lPair in attributes )
        {
            if (lPair.Key.Equals("enabled"))
            {
                // A value that does not parse as a bool sets _enabled to false, because TryParse
                // writes false on failure.
                bool.TryParse(lPair.Value, out _enabled);
            }
            else if (lPair.Key.Equals("swrve_event_install"))
            {
                _swrveinstallcampaign = lPair.Value;
            }
            else if (lPair.Key.Equals("swrve_event_play"))
            {
                _swrveplaycampaign = lPair.Value;
            }
            else if (lPair.Key.Equals("bundleid"))
            {
                _bundleid = lPair.Value;
            }


        }
    }

    public void UpdateButton()
    {
        gameObject.SetActive(_enabled);
    }

    public void CallSwrveCampaign() {
        if (!string.IsNullOrEmpty(_swrveEvent) )
        {
            MonoSingleton<NotificationModule>.Instance.SendSwrveCustomEvent(_swrveEvent);
            MonoSingleton<AdModule>.Instance.PellaNoBI.LogEvent(EGHBIEvent.UiAction, VELNOROActions.CrossPromoButton, "click", _bundleid, VELNOROHandler.GetSharedExtensionData());
        }
    }

    #region Android Play Store integration

    public void CheckAppInstalled()
    {
        if(string.IsNullOrEmpty(_bundleid))
        {
            Debug.LogWarning("CrossPromoHandler.CheckAppInstalled did not have a valid package name.");
            return;
        }

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject pm = currentActivity.Call<AndroidJavaObject>("getPackageManager");

        AndroidJavaObject launchIntent = null;

        try
        {
            // A non-null launch intent picks the play campaign. A null intent or an exception
            // picks the install campaign.
            launchIntent = pm.Call<AndroidJavaObject>("getLaunchIntentForPackage", _bundleid);
            _swrveEvent = launchIntent != null ? _swrveplaycampaign : _swrveinstallcampaign;
        }
        catch (System.Exception)
        {
            _swrveEvent = _swrveinstallcampaign;
        }

        // The JNI wrappers are disposed explicitly to release their Java references.
        jc.Dispose();
        currentActivity.Dispose();
        pm.Dispose();

        if (launchIntent != null)
        {
            launchIntent.Dispose();
        }
    }
    #endregion


}
