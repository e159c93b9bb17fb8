/*
 * Holds one environment's ad identifiers as a Unity asset: AdMob unit ids and AdColony zone ids
 * per placement for iOS and Android, plus banner ids, AdColony app ids and an AppLovin key.
 * AdMobHandler uses the asset whose m_Environment is "LIVE" and reads its Android or iOS field by
 * platform.
 */
using UnityEngine;

/// <summary>
/// The ad id config
/// </summary>
/// <seealso cref="UnityEngine.ScriptableObject" />
public class AdIdConfig : ScriptableObject
{
    /// <summary>
    /// Compared exactly against "LIVE" in AdMobHandler.Start; with no match the handler uses the
    /// first asset in its array.
    /// </summary>
    public string m_Environment;

    [Header("AdMob")]
    public string m_AdMobIosReceiveChallengeId;
    public string m_AdMobIosMainMenuId;
    public string m_AdMobIosSentChallengeId;
    public string m_AdMobIosRewardClaimId;
    public string m_AdMobIosRewardedGameStart;
    public string m_iOSBannerId;

    [Space(10.0f)]
    public string m_AdMobAndroidReceiveChallengeId;
    public string m_AdMobAndroidMainMenuId;
    public string m_AdMobAndroidSentChallengeId;
    public string m_AdMobAndroidRewardClaimId;
    public string m_AdMobAndroidRewardedGameStart;
    public string m_AndroidBannerId;

    [Header("AdColony")]
    public string m_AdColonyIosAppId;
    public string m_AdColonyAndroidAppId;

    [Space(10.0f)]
    public string m_AdColonyIosReceiveChallengeId;
    public string m_AdColonyIosMainMenuId;
    public string m_AdColonyIosSentChallengeId;
    public string m_AdColonyIosRewardedGameStart;

    [Space(10.0f)]
    public string m_AdColonyAndroidReceiveChallengeId;
    public string m_AdColonyAndroidMainMenuId;
    public string m_AdColonyAndroidSentChallengeId;
    public string m_AdColonyAndroidRewardedGameStart;

    [Header("AppLovin")]
    public string m_AppLovinSdkKey; 
}
