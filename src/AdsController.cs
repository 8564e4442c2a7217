/*
 * Shows ads from three SDKs: Unity Ads rewarded videos, Chartboost interstitials, more-apps and a
 * fallback rewarded video, and a bottom AdMob banner. Start initializes Unity Ads, subscribes the
 * Chartboost rewarded-video events, pre-caches Chartboost locations and requests the banner. While
 * checkReady is set, Update polls every timeInterval seconds, raises OnVideoAvailable with the
 * result and stops polling once a video is ready. ShowRewardedVideo prefers Unity Ads; otherwise
 * it parks the callback in OnShowChartboost, and whichever Chartboost handler fires first calls it
 * and clears it.
 */
using ChartboostSDK;
using GoogleMobileAds.Api;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsController : UnitySingleton<AdsController>
{
    /// <summary>
    /// Zone id passed to both Advertisement.isReady and Advertisement.Show, so the two always refer
    /// to the same placement.
    /// </summary>
    const string UNITY_ADS_REWARDED_VIDEO = "rewardedVideoZone";

    public string unityAdsId;
    public string admobBannerId;
    /// <summary>
    /// Holds one pending Chartboost callback at a time; a second ShowRewardedVideo call before an
    /// event arrives replaces it.
    /// </summary>
    private Action<bool> OnShowChartboost;
    public delegate void OnVideoAvailableEvent(bool isAvailable);

    /// <summary>
    /// Set from outside to start polling; Update sets it back to false after a successful check.
    /// </summary>
    public bool checkReady;
    bool isReady;
    public OnVideoAvailableEvent OnVideoAvailable;

    /// <summary>
    /// The timer starts at zero, so the first check comes only after more than 10 seconds of
    /// polling, not at once.
    /// </summary>
    float time;
    float timeInterval = 10f;

    // Use this for initialization
    void Start()
    {
        Advertisement.allowPrecache = true;
        Advertisement.Initialize(unityAdsId, false);

        Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;

        Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;

        Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;

        Chartboost.cacheInterstitial(CBLocation.Default);
        Chartboost.cacheInterstitial(CBLocation.Quit);
        Chartboost.cacheInterstitial(CBLocation.ItemStore);
        Chartboost.cacheMoreApps(CBLocation.Default);
        Chartboost.cacheRewardedVideo(CBLocation.Default);

        RequestBanner();
    }

    private void Update()
    {
        if (checkReady)
        {
            time += Time.deltaTime;
            if (time > timeInterval)
            {
                time = 0;
                
                // Needs an internet connection plus a ready video on at least one of the two
                // networks.
                isReady = NetworkManager.instance.hasInternet && (Advertisement.isReady(UNITY_ADS_REWARDED_VIDEO) || Chartboost.hasRewardedVideo(CBLocation.Default));
                if (OnVideoAvailable != null)
                    OnVideoAvailable(isReady);
                // A false result leaves polling on, so listeners keep getting false every interval
                // until a video appears.
                if (isReady)
                    checkReady = false;
            }
        }
    }

    public void ShowRewardedVideo(Action<bool> OnShow)
    {

        if (Advertisement.isReady(UNITY_ADS_REWARDED_VIDEO))
        {
            Advertisement.Show(UNITY_ADS_REWARDED_VIDEO, new ShowOptions
            {
                resultCallback = (ShowResult result) =>
                {
                    // Only a Finished view counts as a reward; Skipped and Failed both report
                    // false.
                    if (result == ShowResult.Finished)
                        OnShow(true);
                    else
                        OnShow(false);
                }
            });
        }
        else
        {
            // Stored before the show call so the Chartboost event handlers below can find it.
            OnShowChartboost = OnShow;
            Chartboost.showRewardedVideo(CBLocation.Default);
        }
    }

    public bool IsReady()
    {
        return isReady;

    }

    public void ShowInterstitialGameOver()
    {
        Debug.Log("Showing CB Interstitial");
        Chartboost.showInterstitial(CBLocation.GameOver);
        // Re-caches the same location right after showing, so the next call has an ad loaded.
        Chartboost.cacheInterstitial(CBLocation.GameOver);
    }

    public void ShowInterstitialShop()
    {
        Debug.Log("Showing CB Interstitial");
        Chartboost.showInterstitial(CBLocation.ItemStore);
        Chartboost.cacheInterstitial(CBLocation.ItemStore);
    }

    public void ShowInterstitialQuit()
    {
        StartCoroutine(ShowInterstitialQuitCR());
    }

    IEnumerator ShowInterstitialQuitCR()
    {
        // The interstitial is shown only after a 0.1 second wait.
        yield return new WaitForSeconds(0.1f);
        Debug.Log("Showing CB Interstitial Quit");
        Chartboost.showInterstitial(CBLocation.Quit);
        Chartboost.cacheInterstitial(CBLocation.Quit);
    }

    public void ShowMoreGames()
    {
        Debug.Log("Showing CB More Games");
        Chartboost.showMoreApps(CBLocation.Default);
    }

    private void RequestBanner()
    {
        // The banner object is not kept in a field; it is requested once, from Start.
        BannerView bannerView = new BannerView(admobBannerId, AdSize.Banner, AdPosition.Bottom);
        AdRequest request = new AdRequest.Builder().Build();
        bannerView.LoadAd(request);
        bannerView.Show();
    }

    void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error)
    {
        Debug.Log(string.Format("didFailToLoadRewardedVideo: {0} at location {1}", error, location));
        if (OnShowChartboost != null)
            OnShowChartboost(false);
        // Clearing means a later event for the same view cannot call the callback a second time.
        OnShowChartboost = null;
    }

    void didDismissRewardedVideo(CBLocation location)
    {
        Debug.Log("didDismissRewardedVideo: " + location);
        // A dismissal reports false to the waiting callback.
        if (OnShowChartboost != null)
            OnShowChartboost(false);
        OnShowChartboost = null;
    }

    void didCompleteRewardedVideo(CBLocation location, int reward)
    {
        Debug.Log(string.Format("didCompleteRewardedVideo: reward {0} at location {1}", reward, location));
        if (OnShowChartboost != null)
            OnShowChartboost(true);
        OnShowChartboost = null;
    }
}
