// Stand-in for the ad service (rewarded video, banner, interstitial); the ad network is not part
// of this project. No video ad is ever available and the reward callback is never called; banner
// and interstitial calls do nothing.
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

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// onCompleted would grant the reward after the video; with no video it is never called.
    /// </summary>
    public void ShowVideoAd(Action onCompleted)
    {
    }

    public void ShowBanner()
    {
    }

    public void HideBanner()
    {
    }

    public void ShowInterstitialAd()
    {
    }
}
