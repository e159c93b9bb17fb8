/*
 * Loads, shows and tracks interstitial, rewarded-video and banner ads through the ad provider
 * owned by AdModule, picking ad ids by request type and platform from the config chosen in Start.
 * Interstitials sit one per request type in a slot dictionary built by SetConfiguration;
 * PreloadInterstitial fills an empty slot and closing the shown ad empties it. The Increase*Count
 * methods count game events and set a shared flag at a configured count, which IsInterstitialReady
 * requires for main-menu and challenge ads. Start must precede SetConfiguration, which must
 * precede preloads and counting. Showing an ad pauses music; closing resumes it and raises an
 * event.
 */
using System;
using System.Collections.Generic;
using com.garrarel.slingo.templates;
using BelmeZa;
using GoogleMobileAds.Api;
using UnityEngine;
using Debug = BelmeZa.Debug;
using Thanos.Ads;
using Thanos.Core;

public class AdMobHandler : UnityBehaviour
{
    /// <summary>
    /// Fade duration handed to AudioManager whenever music is paused for an ad and resumed after it
    /// closes, for rewarded videos as well as interstitials.
    /// </summary>
    private const float INTERSTITIAL_MUSIC_FADE_DURATION = 1.0f;

    /// <summary>
    /// Start picks the entry whose m_Environment is "LIVE", else the first, and m_CurrentAdIdConfig
    /// then supplies every ad id lookup.
    /// </summary>
    [SerializeField] private AdIdConfig[] m_AdIdConfigs;
    private AdIdConfig m_CurrentAdIdConfig;

    private AdMobConfig mAdMobConfiguration;

    /// <summary>
    /// One load result per interstitial request type; null marks a free slot that
    /// PreloadInterstitial may fill. Keys exist only after SetConfiguration, so before that
    /// PreloadInterstitial does nothing and IsInterstitialReady returns false.
    /// </summary>
    private Dictionary<EAdMobRequestType, InterstitialLoadResult> _thanosAdPlacement = new Dictionary<EAdMobRequestType, InterstitialLoadResult>();

    public event Action<Interstitial> OnInterstitialReady;
    public event Action OnInterstitialClosed;

    private int mSentChallengeCount;    // Only zeroed on interstitialAdClosed
    private int mCompleteChallengeCount;// Only zeroed on interstitialAdClosed
    private int mMainMenuCount;// Only zeroed on interstitialAdClosed
    /// <summary>
    /// Shared by the main-menu and both challenge types: IncreaseCount sets it when any of the
    /// three counters reaches its target, and closing a shown interstitial clears it. Example: with
    /// a send target of 3, after the third counted send a loaded MainMenu ad also reports ready.
    /// </summary>
    private bool mIsInterstitialRequired;

    /// <summary>
    /// Guards against overlapping banner loads: RequestBanner clears it before loading, and the
    /// loaded and failed callbacks set it back.
    /// </summary>
    private bool _isBannerRequired = true;

    public event Action OnBannerReady;

    public event Action OnRewardedVideoFailedToLoad;
    public event Action OnRewardedVideoRewarded;
    public event Action OnRewardedVideoClosed;
    public event Action OnRewardedVideoReady;

    /// <summary>
    /// Result of the latest PreloadRewardedVideo call; each call replaces it, and ShowRewardedVideo
    /// reads it, so a preload must come first.
    /// </summary>
    Thanos.Ads.RewardedVideoLoadResult _rewardBasedVideo;
    Thanos.Ads.AdBannerView _bannerView;

    private void Start()
    {
        // Exact, case-sensitive match on "LIVE"; with no match the first entry is used, and an
        // empty array makes that index throw.
        m_CurrentAdIdConfig = Array.Find(m_AdIdConfigs, config => config.m_Environment == "LIVE");
        if (m_CurrentAdIdConfig == null)
        {
            Debug.LogError("AdId configuration was not detected. Check the ad config settings. Using default.");
            m_CurrentAdIdConfig = m_AdIdConfigs[0];
        }
    }
    protected override void OnDestroy()
    {
        // Drops only the OnInterstitialReady subscribers; the other events keep theirs.
        this.OnInterstitialReady = null;
        // Detaches banner callbacks so a banner load finishing after destruction no longer calls
        // into this handler.
        this.DestroyBanner();

        base.OnDestroy();
    }

    public void SetConfiguration(AdMobConfig aAdMobConfiguration)
    {
        mAdMobConfiguration = aAdMobConfiguration;

        // Sets every request type's slot to null, which creates the keys PreloadInterstitial
        // checks and discards any loaded interstitials if configuration is applied again.
        foreach (EAdMobRequestType type in Enum.GetValues(typeof(EAdMobRequestType)))
        {
            _thanosAdPlacement[type] = null;
        }

        // Reads m_CurrentAdIdConfig, so Start must already have run.
        SetAdColonyZoneIds();
    }

    private void SetAdColonyZoneIds()
    {
        // Gathers the four Android AdColony zone ids in the order main menu, received challenge,
        // sent challenge, rewarded game start, for the log line below.
        string[] zones = new string[] {
            m_CurrentAdIdConfig.m_AdColonyAndroidMainMenuId,
            m_CurrentAdIdConfig.m_AdColonyAndroidReceiveChallengeId,
            m_CurrentAdIdConfig.m_AdColonyAndroidSentChallengeId,
            m_CurrentAdIdConfig.m_AdColonyAndroidRewardedGameStart
        };

        Debug.Log($"Initializing AdColony with app id {m_CurrentAdIdConfig.m_AdColonyAndroidAppId} and zones {string.Join(", ", zones)}.");
    }

    /// <summary>
    /// Handles string events by logging; each check is independent, so one string can match
    /// several. REWARDAPPROVEDINFO is matched with Contains, the rest with exact equality.
    /// </summary>
    public void onAppLovinEventReceived(string aEvent)
    {
		Logger.Log(ELogCategory.Ads, "ZORA AppLovinEvent: " + aEvent, ELogLevel.Info, false);

        if (aEvent.Contains("REWARDAPPROVEDINFO"))
        {
            char[] delimiterChars = {'|'};

            // Expects at least three '|'-separated fields, e.g. "REWARDAPPROVEDINFO|10|coins"
            // gives amount 10 and currency "coins". Fewer fields make the indexing throw, and a
            // non-numeric second field makes Double.Parse throw.
            string[] words = aEvent.Split(delimiterChars);

            double amount = Double.Parse(words[1]);
            string currencyName = words[2];

            Logger.Log(ELogCategory.Ads, "ZORA AppLovinEvent: " + amount.ToString() + " currencyName: " + currencyName, ELogLevel.Info, false);
        }

        if (String.Equals(aEvent, "DISPLAYEDINTER") || String.Equals(aEvent, "VIDEOBEGAN"))
        {
			Logger.Log(ELogCategory.Ads, "ZORA AppLovinEvent: DISPLAYEDINTER / VIDEOBEGAN", ELogLevel.Info, false);
        }

        if (String.Equals(aEvent, "HIDDENINTER") || String.Equals(aEvent, "VIDEOSTOPPED"))
        {
			Logger.Log(ELogCategory.Ads, "ZORA AppLovinEvent: HIDDENINTER / VIDEOSTOPPED", ELogLevel.Info, false);
        }

        if (String.Equals(aEvent, "LOADEDINTER"))
        {
			Logger.Log(ELogCategory.Ads, "ZORA AppLovinEvent: LOADEDINTER", ELogLevel.Info, false);
        }
        if (String.Equals(aEvent, "LOADFAILED"))
        {
			Logger.Log(ELogCategory.Ads, "ZORA AppLovinEvent: LOADFAILED", ELogLevel.Warning, false);
        }
    }

    public void PreloadInterstitial(EAdMobRequestType aType)
    {
        // Throws instead of returning when the provider lacks interstitial support, so callers
        // must check or catch.
        if (!MonoSingleton<AdModule>.Instance.ThanosAdProvider.SupportsInterstitials)
            throw new Exception("Interstitials not supported with Ad Provider.");

        // Loads only into an existing empty slot, so repeat calls while a load is pending or an ad
        // is waiting do nothing.
        if (_thanosAdPlacement.ContainsKey(aType) && _thanosAdPlacement[aType] == null)
        {
            var request = new InterstitialLoadRequest(GetAdId(aType), null);
            request.OnLoaded += OnInterstitialLoaded;
            request.OnFailedToLoad += OnInterstitialFailedLoad;
            // Frees the slot on failure so a later PreloadInterstitial can retry; the named
            // handler above only logs.
            request.OnFailedToLoad += errorMessage => _thanosAdPlacement[aType] = null;

            // The slot holds the returned load result at once, before loading finishes, which is
            // what blocks duplicate requests.
            _thanosAdPlacement[aType] = MonoSingleton<AdModule>.Instance.ThanosAdProvider.LoadInterstitial(request);
        }
    }

    /// <summary>
    /// Ignores null. Clears the shared required flag, then frees the slot holding this ad and
    /// zeroes all three counters; the counters are left as they are when no slot matches.
    /// </summary>
    private void ResetInterstitial(Interstitial ad)
    {
        if (ad != null)
        {
            mIsInterstitialRequired = false;

            foreach (KeyValuePair<EAdMobRequestType, InterstitialLoadResult> ea in _thanosAdPlacement)
            {
                if (ea.Value != null && ea.Value.Interstitial != null && ea.Value.Interstitial.Equals(ad))
                {
                    _thanosAdPlacement[ea.Key] = null;

                    mSentChallengeCount = 0;
                    mCompleteChallengeCount = 0;
                    mMainMenuCount = 0;
                    // Leaves the loop right after writing to the dictionary, so enumeration does
                    // not continue over a dictionary changed mid-loop.
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Daily-reward-claim ads need only to be loaded; main-menu and challenge ads also need the
    /// shared required flag. Any other type, a missing key, an empty slot or a null interstitial
    /// gives false.
    /// </summary>
    public bool IsInterstitialReady(EAdMobRequestType type)
    {
        bool isInterstitialReady = false;
        if (_thanosAdPlacement.ContainsKey(type) && _thanosAdPlacement[type] != null)
        {
            Interstitial tempAd = _thanosAdPlacement[type].Interstitial;
            if (tempAd == null) return false; // invalid ad type no need to go further

            switch (type)
            {
                case EAdMobRequestType.DailyRewardClaim:
                    isInterstitialReady = tempAd.IsReady;
                    break;
                case EAdMobRequestType.MainMenu:
                case EAdMobRequestType.ChallengeReceive:
                case EAdMobRequestType.ChallengeSent:
                    isInterstitialReady = tempAd.IsReady && mIsInterstitialRequired;
                    break;
            }
        }
        return isInterstitialReady;
    }

    /// <summary>
    /// Checks only the ad's own readiness, not the required flag, so callers go through
    /// IsInterstitialReady to respect the counters. Missing or unready ads are skipped without
    /// notice.
    /// </summary>
    public void ShowInterstitial(EAdMobRequestType type)
    {
        if (_thanosAdPlacement.ContainsKey(type) && _thanosAdPlacement[type] != null)
        {
            var tempAd = _thanosAdPlacement[type].Interstitial;
            if (tempAd != null && tempAd.IsReady)
            {
                MonoSingleton<AudioManager>.Instance.PauseMusic(INTERSTITIAL_MUSIC_FADE_DURATION);
                MonoSingleton<AdModule>.Instance.Adjust.TrackEvent(EAdjustEvent.AdInterstitial);
                // Attached before Show so the close is caught; OnActiveInterstitialClosed removes
                // it again.
                tempAd.OnAdClosed += OnActiveInterstitialClosed;
                tempAd.Show();
            }
        }
    }

    private void OnInterstitialFailedLoad(string errorMessage)
    {
        Debug.LogError("AdMobHandler.OnInterstitialFailedLoad : " + errorMessage);
    }

    /// <summary>
    /// Unsubscribes first so the handler cannot stack on the same ad object, then resumes music,
    /// frees the slot via ResetInterstitial so PreloadInterstitial can refill it, and finally
    /// notifies listeners.
    /// </summary>
    private void OnActiveInterstitialClosed(Thanos.Ads.Interstitial interstitial)
    {
        interstitial.OnAdClosed -= OnActiveInterstitialClosed;

        MonoSingleton<AudioManager>.Instance.UnPauseMusic(INTERSTITIAL_MUSIC_FADE_DURATION);

        ResetInterstitial(interstitial);

        if (this.OnInterstitialClosed != null)
        {
            this.OnInterstitialClosed();
        }
    }

    /// <summary>
    /// Forwards the loaded ad to OnInterstitialReady listeners without touching the slot.
    /// </summary>
    private void OnInterstitialLoaded(Thanos.Ads.Interstitial interstitial)
    {
        if (this.OnInterstitialReady != null)
        {
            this.OnInterstitialReady(interstitial);
        }
    }

    /// <summary>
    /// Throws when unsupported. There is no slot guard here: each call starts a new load and
    /// replaces _rewardBasedVideo. The AdColony zone id travels as a provider-specific value under
    /// the "AdColony" key.
    /// </summary>
    public void PreloadRewardedVideo(EAdMobRewardedVideoRequestType aType)
    {
        if (!MonoSingleton<AdModule>.Instance.ThanosAdProvider.SupportsRewardedVideos)
            throw new Exception("Rewarded video not supported with Ad Provider.");

        var platformValues = new Dictionary<string, string>();
        platformValues.Add("AdColony", GetRewardZoneId(aType));

        var request = new RewardedVideoLoadRequest(GetRewardAdId(aType), null);
        request.OnLoaded += OnActiveRewardAdLoaded;
        request.OnFailedToLoad += OnActiveRewardedVideoFailedToLoad;
        _rewardBasedVideo = MonoSingleton<AdModule>.Instance.ThanosAdProvider.LoadRewardedVideo(request, platformValues);
    }

    /// <summary>
    /// Does nothing until the latest load reports IsLoaded. The music pause is queued to the main
    /// thread through ThanosManager, while tracking and Show run at once on the calling thread.
    /// </summary>
    public void ShowRewardedVideo(EAdMobRewardedVideoRequestType type)
    {
        if (_rewardBasedVideo.IsLoaded)
        {
            ThanosManager.Instance.QueueActionOnMainThread(() => {
                MonoSingleton<AudioManager>.Instance.PauseMusic(INTERSTITIAL_MUSIC_FADE_DURATION);
            });
            MonoSingleton<AdModule>.Instance.Adjust.TrackEvent(EAdjustEvent.AdRewarded);
            _rewardBasedVideo.RewardedVideo.Show();
        }
    }

    private void OnActiveRewardAdLoaded(Thanos.Ads.RewardedVideo result)
    {
        // Stores the loaded video in the current load result and hooks its close and reward
        // events, so each load's video gets its own subscriptions.
        _rewardBasedVideo.RewardedVideo = result;
        _rewardBasedVideo.RewardedVideo.OnAdClosed += OnActiveRewardedVideoClosed;
        _rewardBasedVideo.RewardedVideo.OnAdRewarded += OnActiveRewardedVideoRewarded;

        if (this.OnRewardedVideoReady != null)
        {
            this.OnRewardedVideoReady();
        }
    }

    /// <summary>
    /// The reward argument is not passed on; listeners learn only that a reward was granted.
    /// </summary>
    void OnActiveRewardedVideoRewarded(Thanos.Ads.RewardedVideo sender, Thanos.Ads.RewardedVideo.Reward reward)
    {
        if (this.OnRewardedVideoRewarded != null)
        {
            this.OnRewardedVideoRewarded();
        }
    }

    void OnActiveRewardedVideoFailedToLoad(string errorMessage)
    {
        Debug.LogError("AdMobHandler.OnActiveRewardedVideoFailedToLoad: " + errorMessage);

        if (this.OnRewardedVideoFailedToLoad != null)
        {
            this.OnRewardedVideoFailedToLoad();
        }
    }
    /// <summary>
    /// Resumes music on the main thread, matching the pause in ShowRewardedVideo, then notifies
    /// listeners; the video's subscriptions stay attached.
    /// </summary>
    void OnActiveRewardedVideoClosed(Thanos.Ads.RewardedVideo sender)
    {
        ThanosManager.Instance.QueueActionOnMainThread(() => {
            MonoSingleton<AudioManager>.Instance.UnPauseMusic(INTERSTITIAL_MUSIC_FADE_DURATION);
        });
        if (this.OnRewardedVideoClosed != null)
        {
            this.OnRewardedVideoClosed();
        }
    }

    /// <summary>
    /// Throws when banners are unsupported. While a load is in flight the flag is false and further
    /// calls return early.
    /// </summary>
    public void RequestBanner()
    {
        if (!MonoSingleton<AdModule>.Instance.ThanosAdProvider.SupportsBannerAds)
            throw new Exception("Banner ads not supported with Ad Provider.");

        if (!_isBannerRequired)
            return;

        _isBannerRequired = false;

        // Detaches the previous banner's callbacks before a new view replaces it, so the old
        // banner's load result cannot reset the flag.
        DestroyBanner();
        // Android uses the Android banner id; every other platform, the editor included, uses the
        // iOS id.
        string bannerId = Application.platform == RuntimePlatform.Android ? m_CurrentAdIdConfig.m_AndroidBannerId : m_CurrentAdIdConfig.m_iOSBannerId;
        // Size comes from AdMob's SmartBanner dimensions, and the view is placed at the bottom.
        _bannerView = MonoSingleton<AdModule>.Instance.ThanosAdProvider.CreateBannerView(bannerId, AdSize.SmartBanner.Width, AdSize.SmartBanner.Height, Thanos.Ads.AdPosition.Bottom, null);
        if (_bannerView != null)
        {
            _bannerView.OnAdLoaded += OnBannerLoaded;
            _bannerView.OnAdFailedToLoad += OnBannerFailedToLoad;
            _bannerView.Load();
        }
    }

    /// <summary>
    /// Re-arms RequestBanner for a new attempt; the failed view stays in _bannerView until it is
    /// replaced.
    /// </summary>
    private void OnBannerFailedToLoad(AdBannerView sender)
    {
        Debug.LogError("AdMobHandler.OnBannerFailedToLoad");
        _isBannerRequired = true;
    }

    /// <summary>
    /// Re-arms RequestBanner and removes only the loaded subscription; the failed-to-load one stays
    /// until DestroyBanner.
    /// </summary>
    private void OnBannerLoaded(AdBannerView sender)
    {
        _isBannerRequired = true;
        if (_bannerView != null)
        {
            _bannerView.OnAdLoaded-= OnBannerLoaded;
        }
        
        if (this.OnBannerReady != null)
        {
            this.OnBannerReady();
        }
    }

    /// <summary>
    /// Show and Hide do nothing when no banner view exists.
    /// </summary>
    public void ShowBanner()
    {
        if (_bannerView != null)
        {
            _bannerView.Show();
        }
    }

    public void HideBanner()
    {
        if (_bannerView != null)
        {
            _bannerView.Hide();
        }
    }

    /// <summary>
    /// Detaches this handler's callbacks and forgets the view; no method is called on the view
    /// itself, and Show and Hide do nothing afterwards.
    /// </summary>
    private void DestroyBanner()
    {
        if (_bannerView != null)
        {
            _bannerView.OnAdLoaded -= OnBannerLoaded;
            _bannerView.OnAdFailedToLoad -= OnBannerFailedToLoad;
            _bannerView = null;
        }
    }


    /// <summary>
    /// Maps each interstitial request type to its AdMob id: the Android id on Android, the iOS id
    /// elsewhere. Unknown types log a warning and give an empty string.
    /// </summary>
    private string GetAdId(EAdMobRequestType type)
    {
		Logger.Log(ELogCategory.Ads, "ZORA mRequestedType: " + type, ELogLevel.Info, false);
		switch (type)
		{
		    case EAdMobRequestType.MainMenu:
		        return Application.platform == RuntimePlatform.Android ? m_CurrentAdIdConfig.m_AdMobAndroidMainMenuId : m_CurrentAdIdConfig.m_AdMobIosMainMenuId;
		    case EAdMobRequestType.ChallengeReceive:
                return Application.platform == RuntimePlatform.Android ? m_CurrentAdIdConfig.m_AdMobAndroidReceiveChallengeId : m_CurrentAdIdConfig.m_AdMobIosReceiveChallengeId;
		    case EAdMobRequestType.ChallengeSent:
                return Application.platform == RuntimePlatform.Android ? m_CurrentAdIdConfig.m_AdMobAndroidSentChallengeId : m_CurrentAdIdConfig.m_AdMobIosSentChallengeId;
		    case EAdMobRequestType.DailyRewardClaim:
                return Application.platform == RuntimePlatform.Android ? m_CurrentAdIdConfig.m_AdMobAndroidRewardClaimId : m_CurrentAdIdConfig.m_AdMobIosRewardClaimId;
		    default:
				Logger.Log(ELogCategory.Ads, "WARNING :: Ad type not found", ELogLevel.Info, false);
		        return string.Empty;
		}
    }

	/// <summary>
	/// Same platform rule for AdColony zone ids; DailyRewardClaim has no zone here and falls to the
	/// empty-string default.
	/// </summary>
	private string GetZoneId(EAdMobRequestType type)
    {
		Logger.Log(ELogCategory.Ads, "ZORA mRequestedType: " + type, ELogLevel.Info, false);
		switch (type)
		{
		    case EAdMobRequestType.MainMenu:
		        return Application.platform == RuntimePlatform.Android ? m_CurrentAdIdConfig.m_AdColonyAndroidMainMenuId : m_CurrentAdIdConfig.m_AdColonyIosMainMenuId;
		    case EAdMobRequestType.ChallengeReceive:
		        return Application.platform == RuntimePlatform.Android ? m_CurrentAdIdConfig.m_AdColonyAndroidReceiveChallengeId : m_CurrentAdIdConfig.m_AdColonyIosReceiveChallengeId;
		    case EAdMobRequestType.ChallengeSent:
		        return Application.platform == RuntimePlatform.Android ? m_CurrentAdIdConfig.m_AdColonyAndroidSentChallengeId : m_CurrentAdIdConfig.m_AdColonyIosSentChallengeId;
		    default:
				Logger.Log(ELogCategory.Ads, "WARNING :: Ad type not found", ELogLevel.Info, false);
		        return string.Empty;
		}
    }

    /// <summary>
    /// Only RewardedGameStart has an id; other types log and return an empty string.
    /// GetRewardZoneId follows the same rule for the zone id passed in PreloadRewardedVideo.
    /// </summary>
    private string GetRewardAdId(EAdMobRewardedVideoRequestType type)
    {
		Logger.Log(ELogCategory.Ads, "ZORA mRequestedType: " + type, ELogLevel.Info, false);
		switch (type) {
		case EAdMobRewardedVideoRequestType.RewardedGameStart:
			return Application.platform == RuntimePlatform.Android ? m_CurrentAdIdConfig.m_AdMobAndroidRewardedGameStart : m_CurrentAdIdConfig.m_AdMobIosRewardedGameStart;
		default:
			Logger.Log(ELogCategory.Ads, "WARNING :: Ad type not found", ELogLevel.Info, false);
			return string.Empty;
		}
    }

	private string GetRewardZoneId(EAdMobRewardedVideoRequestType type)
    {
		Logger.Log(ELogCategory.Ads, "ZORA mRequestedType: " + type, ELogLevel.Info, false);
		switch (type) {
		case EAdMobRewardedVideoRequestType.RewardedGameStart:
			return Application.platform == RuntimePlatform.Android ? m_CurrentAdIdConfig.m_AdColonyAndroidRewardedGameStart : m_CurrentAdIdConfig.m_AdColonyIosRewardedGameStart;
		default:
			Logger.Log(ELogCategory.Ads, "WARNING :: Ad type not found", ELogLevel.Info, false);
			return string.Empty;
		}
    }

    /// <summary>
    /// Sent and completed challenges keep separate counters but share showAfterMatchAmount as their
    /// target.
    /// </summary>
    public void IncreaseSendChallengeCount()
    {
        if(mAdMobConfiguration.isActiveOnSendChallenge)
        {
            IncreaseCount(ref mSentChallengeCount, mAdMobConfiguration.showAfterMatchAmount, EAdMobRequestType.ChallengeSent);
        }
    }

    public void IncreaseCompleteChallengeCount()
    {
        if(mAdMobConfiguration.isActiveOnContinue)
        {
            IncreaseCount(ref mCompleteChallengeCount, mAdMobConfiguration.showAfterMatchAmount, EAdMobRequestType.ChallengeReceive);
        }
    }

     /// <summary>
     /// Main menu visits use their own target, showOnMainMenuAmount.
     /// </summary>
     public void IncreaseMainMenuCount()
    {
        if(mAdMobConfiguration.isActiveOnMainMenu)
        {
            IncreaseCount(ref mMainMenuCount, mAdMobConfiguration.showOnMainMenuAmount, EAdMobRequestType.MainMenu);
        }
    }

    /// <summary>
    /// Skips counting entirely while ads are disabled or the user's level is below showAfterLevel.
    /// Otherwise bumps the caller's counter through ref and sets the shared flag once it reaches
    /// the target. Example: target 3 gives counts 1 and 2 with no effect and sets the flag at 3;
    /// counts keep rising until a closed interstitial zeroes them. A target of 0 or less sets it on
    /// the first counted call.
    /// </summary>
    public void IncreaseCount(ref int aCounter, int aCounterTarget, EAdMobRequestType aType)
    {
		Logger.Log(ELogCategory.Ads, "IncreaseCount:: " + aCounter + " : " + aCounterTarget + " : " + aType, ELogLevel.Info, false);
        if (!mAdMobConfiguration.isEnabled || MonoSingleton<InventoryModule>.Instance.GetUserLevel() < mAdMobConfiguration.showAfterLevel)
        {
            return;
        }

        ++aCounter;

        if (aCounter >= aCounterTarget)
        {
            mIsInterstitialRequired = true;
			Logger.Log(ELogCategory.Ads, "IncreaseCount::mIsInterstitialRequired =  " + mIsInterstitialRequired, ELogLevel.Info, false);
        }
    }
}
