// Stand-in for the ad service (rewarded video, banner, interstitial); the ad network is not part
// of this project. No video ad is ever available and the reward callback is never called; banner
// and interstitial calls are only recorded.
using System;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    public static AdsManager Instance;

    /// <summary>
    /// Static so it can be read before Instance exists (SaveMeWindowController.Awake).
    /// </summary>
    public static bool IsVideoAdsAvailable
    {
        get { return false; }
    }

    public bool bannerShown = false;
    public int interstitialsShown = 0;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// onCompleted would grant the reward after the video; with no video it is never called.
    /// </summary>
    public void ShowVideoAd(Action onCompleted)
    {
        Debug.Log("AdsManager: no video ad available");
    }

    public void ShowBanner()
    {
        bannerShown = true;
    }

    public void HideBanner()
    {
        bannerShown = false;
    }

    public void ShowInterstitialAd()
    {
        interstitialsShown++;
    }
}
