// Stand-in for the Chartboost SDK: keeps the set of cached ad locations and shows from it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
	public enum CBLocation
	{
		Default,
		Quit,
		ItemStore,
		GameOver
	}

	public enum CBImpressionError
	{
		NoAdFound
	}

	public static class Chartboost
	{
		static HashSet<string> cached = new HashSet<string>();
		public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
		public static event Action<CBLocation> didDismissRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;

		public static void cacheInterstitial(CBLocation location)
		{
			cached.Add("interstitial at " + location);
		}

		public static void cacheMoreApps(CBLocation location)
		{
			cached.Add("more apps at " + location);
		}

		public static void cacheRewardedVideo(CBLocation location)
		{
			cached.Add("rewarded video at " + location);
		}

		public static bool hasRewardedVideo(CBLocation location)
		{
			return cached.Contains("rewarded video at " + location);
		}

		public static void showInterstitial(CBLocation location)
		{
			Show("interstitial at " + location);
		}

		public static void showMoreApps(CBLocation location)
		{
			Show("more apps at " + location);
		}

		/// <summary>
		/// Here completion, with reward 1, and dismissal are raised before this returns; the SDK
		/// raises them only after the video has played.
		/// </summary>
		public static void showRewardedVideo(CBLocation location)
		{
			if (Show("rewarded video at " + location))
			{
				didCompleteRewardedVideo?.Invoke(location, 1);
				didDismissRewardedVideo?.Invoke(location);
			}
			else
				didFailToLoadRewardedVideo?.Invoke(location, CBImpressionError.NoAdFound);
		}

		// A cached ad is used up by showing it.
		static bool Show(string ad)
		{
			bool shown = cached.Remove(ad);
			Debug.Log("Chartboost: " + ad + (shown ? " shown" : " not cached"));
			return shown;
		}
	}
}
