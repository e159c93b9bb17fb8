// Stand-in for the Thanos.Ads ad layer (over the native ad networks): no ad network; interstitials, rewarded videos and banners load on the next frame (when an ad unit id is given), show, and close on the frame after; a rewarded video grants its reward before it closes.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityStubs;

namespace Thanos.Ads
{
	public enum AdPosition
	{
		Top,
		Bottom,
	}

	public class AdProvider
	{
		// config: the Thanos config asset; the other arguments are not used by the stand-in.
		public static AdProvider Create(object config, object logger, object listener)
		{
			return new AdProvider();
		}

		public bool SupportsInterstitials { get { return true; } }
		public bool SupportsRewardedVideos { get { return true; } }
		public bool SupportsBannerAds { get { return true; } }

		public InterstitialLoadResult LoadInterstitial(InterstitialLoadRequest request)
		{
			InterstitialLoadResult result = new InterstitialLoadResult();
			ServiceCallbacks.NextFrame(() =>
			{
				if (string.IsNullOrEmpty(request.AdUnitId))
				{
					request.RaiseFailedToLoad("No ad unit id.");
					return;
				}
				result.Interstitial = new Interstitial(request.AdUnitId);
				request.RaiseLoaded(result.Interstitial);
			});
			return result;
		}

		public RewardedVideoLoadResult LoadRewardedVideo(RewardedVideoLoadRequest request, Dictionary<string, string> platformValues)
		{
			RewardedVideoLoadResult result = new RewardedVideoLoadResult();
			ServiceCallbacks.NextFrame(() =>
			{
				if (string.IsNullOrEmpty(request.AdUnitId))
				{
					request.RaiseFailedToLoad("No ad unit id.");
					return;
				}
				request.RaiseLoaded(new RewardedVideo(request.AdUnitId));
			});
			return result;
		}

		public AdBannerView CreateBannerView(string adUnitId, int width, int height, AdPosition position, object options)
		{
			return new AdBannerView(adUnitId, position);
		}
	}

	public abstract class AdLoadRequest<T>
	{
		protected AdLoadRequest(string adUnitId, object options)
		{
			AdUnitId = adUnitId;
		}

		public string AdUnitId { get; private set; }

		public event Action<T> OnLoaded;
		public event Action<string> OnFailedToLoad;

		internal void RaiseLoaded(T ad) { if (OnLoaded != null) OnLoaded(ad); }
		internal void RaiseFailedToLoad(string message) { if (OnFailedToLoad != null) OnFailedToLoad(message); }
	}

	public class InterstitialLoadRequest : AdLoadRequest<Interstitial>
	{
		public InterstitialLoadRequest(string adUnitId, object options) : base(adUnitId, options) { }
	}

	public class RewardedVideoLoadRequest : AdLoadRequest<RewardedVideo>
	{
		public RewardedVideoLoadRequest(string adUnitId, object options) : base(adUnitId, options) { }
	}

	public class InterstitialLoadResult
	{
		public Interstitial Interstitial { get; internal set; }
	}

	public class RewardedVideoLoadResult
	{
		public RewardedVideo RewardedVideo { get; set; }
		public bool IsLoaded { get { return RewardedVideo != null && RewardedVideo.IsReady; } }
	}

	public class Interstitial
	{
		internal Interstitial(string adUnitId)
		{
			AdUnitId = adUnitId;
			IsReady = true;
		}

		public string AdUnitId { get; private set; }
		public bool IsReady { get; private set; }

		public event Action<Interstitial> OnAdClosed;

		public void Show()
		{
			if (!IsReady) return;
			IsReady = false;
			Debug.Log("[Ads] interstitial " + AdUnitId + " shown");
			ServiceCallbacks.NextFrame(() => { if (OnAdClosed != null) OnAdClosed(this); });
		}
	}

	public class RewardedVideo
	{
		public class Reward
		{
			public Reward(string type, double amount)
			{
				Type = type;
				Amount = amount;
			}

			public string Type { get; private set; }
			public double Amount { get; private set; }
		}

		internal RewardedVideo(string adUnitId)
		{
			AdUnitId = adUnitId;
			IsReady = true;
		}

		public string AdUnitId { get; private set; }
		public bool IsReady { get; private set; }

		public event Action<RewardedVideo> OnAdClosed;
		public event Action<RewardedVideo, Reward> OnAdRewarded;

		// Watched to the end: the reward, then the close.
		public void Show()
		{
			if (!IsReady) return;
			IsReady = false;
			Debug.Log("[Ads] rewarded video " + AdUnitId + " shown");
			ServiceCallbacks.NextFrame(() =>
			{
				if (OnAdRewarded != null) OnAdRewarded(this, new Reward("reward", 1));
				if (OnAdClosed != null) OnAdClosed(this);
			});
		}
	}

	public class AdBannerView
	{
		internal AdBannerView(string adUnitId, AdPosition position)
		{
			AdUnitId = adUnitId;
			Position = position;
		}

		public string AdUnitId { get; private set; }
		public AdPosition Position { get; private set; }
		public bool IsLoaded { get; private set; }
		public bool IsVisible { get; private set; }

		public event Action<AdBannerView> OnAdLoaded;
		public event Action<AdBannerView> OnAdFailedToLoad;

		public void Load()
		{
			ServiceCallbacks.NextFrame(() =>
			{
				if (string.IsNullOrEmpty(AdUnitId))
				{
					if (OnAdFailedToLoad != null) OnAdFailedToLoad(this);
					return;
				}
				IsLoaded = true;
				if (OnAdLoaded != null) OnAdLoaded(this);
			});
		}

		public void Show() { IsVisible = IsLoaded; }
		public void Hide() { IsVisible = false; }
	}
}
