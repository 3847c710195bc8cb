// Stands in for the Chartboost ad SDK (namespace ChartboostSDK): an ad is ready while Chartboost.adsReady (the
// more-apps page: moreAppsReady) is true, and showing one fires the events a real ad fires, in the same order, then closes it at once.
using System;
using UnityEngine;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation MainMenu = new CBLocation("Main Menu");

		readonly string m_Name;

		public CBLocation(string name)
		{
			m_Name = name;
		}

		public override string ToString()
		{
			return m_Name;
		}
	}

	public enum CBImpressionError
	{
		Internal = 0,
		InternetUnavailable,
		NetworkFailure,
		NoAdFound
	}

	public static class Chartboost
	{
		/// <summary>Host/test switch: false means no ad of any kind is ready.</summary>
		public static bool adsReady = true;
		/// <summary>Host/test switch: false means the more-apps page is not ready.</summary>
		public static bool moreAppsReady = true;

		/// <summary>
		/// The stub never raises the didCache events, since nothing is ever loaded; the SDK raises
		/// them once an ad has been cached.
		/// </summary>
		public static event Action<CBLocation> didCacheInterstitial;
		public static event Func<CBLocation, bool> shouldDisplayInterstitial;
		public static event Action<CBLocation> didDisplayInterstitial;
		public static event Action<CBLocation> didDismissInterstitial;
		public static event Action<CBLocation> didCloseInterstitial;
		public static event Action<CBLocation> didClickInterstitial;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;

		public static event Action<CBLocation> didCacheMoreApps;
		public static event Func<CBLocation, bool> shouldDisplayMoreApps;
		public static event Action<CBLocation> didDisplayMoreApps;
		public static event Action<CBLocation> didDismissMoreApps;
		public static event Action<CBLocation> didCloseMoreApps;
		public static event Action<CBLocation> didClickMoreApps;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadMoreApps;

		public static event Action<CBLocation> didCacheRewardedVideo;
		public static event Func<CBLocation, bool> shouldDisplayRewardedVideo;
		public static event Action<CBLocation> willDisplayVideo;
		public static event Action<CBLocation> didDisplayRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static event Action<CBLocation> didDismissRewardedVideo;
		public static event Action<CBLocation> didCloseRewardedVideo;
		public static event Action<CBLocation> didClickRewardedVideo;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;

		/// <summary>The reward a completed rewarded video reports.</summary>
		const int RewardedVideoReward = 1;

		static Chartboost()
		{
			Engine.OnReset += () => { adsReady = true; moreAppsReady = true; };
		}

		/// <summary>
		/// The location is ignored here, so one switch covers every location, while the SDK keeps a
		/// separate cache for each location.
		/// </summary>
		public static bool hasInterstitial(CBLocation location)
		{
			return adsReady;
		}

		public static bool hasRewardedVideo(CBLocation location)
		{
			return adsReady;
		}

		public static bool hasMoreApps(CBLocation location)
		{
			return moreAppsReady;
		}

		// A missing handler lets the ad show, as the SDK does.
		static bool ShouldDisplay(Func<CBLocation, bool> handlers, CBLocation location)
		{
			if (handlers == null)
				return true;
			bool show = true;
			foreach (Func<CBLocation, bool> h in handlers.GetInvocationList())
				show = h(location);
			return show;
		}

		static bool NotReady(bool ready, Action<CBLocation, CBImpressionError> didFailToLoad, CBLocation location)
		{
			if (ready)
				return false;
			if (didFailToLoad != null)
				didFailToLoad(location, CBImpressionError.NoAdFound);
			return true;
		}

		public static void showInterstitial(CBLocation location)
		{
			if (NotReady(adsReady, didFailToLoadInterstitial, location) || !ShouldDisplay(shouldDisplayInterstitial, location))
				return;
			Console.WriteLine("[ad] Chartboost interstitial shown at " + location);
			didDisplayInterstitial?.Invoke(location);
			didDismissInterstitial?.Invoke(location);
			didCloseInterstitial?.Invoke(location);
		}

		public static void showRewardedVideo(CBLocation location)
		{
			if (NotReady(adsReady, didFailToLoadRewardedVideo, location) || !ShouldDisplay(shouldDisplayRewardedVideo, location))
				return;
			Console.WriteLine("[ad] Chartboost rewarded video shown at " + location);
			willDisplayVideo?.Invoke(location);
			didDisplayRewardedVideo?.Invoke(location);
			// The reward is always 1 here; the SDK reports the reward amount set for the app in
			// the Chartboost dashboard.
			didCompleteRewardedVideo?.Invoke(location, RewardedVideoReward);
			didDismissRewardedVideo?.Invoke(location);
			didCloseRewardedVideo?.Invoke(location);
		}

		public static void showMoreApps(CBLocation location)
		{
			if (NotReady(moreAppsReady, didFailToLoadMoreApps, location) || !ShouldDisplay(shouldDisplayMoreApps, location))
				return;
			Console.WriteLine("[ad] Chartboost more apps shown at " + location);
			didDisplayMoreApps?.Invoke(location);
			didDismissMoreApps?.Invoke(location);
			didCloseMoreApps?.Invoke(location);
		}
	}
}
