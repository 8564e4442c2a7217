// Stand-in for the Unity Ads plug-in: a rewarded video is ready once initialised with a game id.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool allowPrecache;
		static bool initialized;

		public static void Initialize(string appId, bool testMode)
		{
			initialized = !string.IsNullOrEmpty(appId);
			Debug.Log("Unity Ads: initialised with game id '" + appId + "'");
		}

		public static bool isReady(string zoneId)
		{
			return initialized;
		}

		public static void Show(string zoneId, ShowOptions options)
		{
			ShowResult result = isReady(zoneId) ? ShowResult.Finished : ShowResult.Failed;
			Debug.Log("Unity Ads: video " + zoneId + " " + result);
			options.resultCallback(result);
		}
	}
}
