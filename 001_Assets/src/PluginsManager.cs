using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The bridge to the platform plugins: the small banner ad goes to AdsManager, and shared texts
/// are kept in sharedTexts, since no sharing plugin is part of this build.
/// </summary>
public class PluginsManager : MonoBehaviour
{
    public static PluginsManager instant;

    public List<string> sharedTexts = new List<string>();

    void Awake()
    {
        instant = this;
    }

    public void ShowSmallAD(bool show)
    {
        if (show)
            AdsManager.Instance.ShowBanner();
        else
            AdsManager.Instance.HideBanner();
    }

    public void ShareWP8(string text)
    {
        sharedTexts.Add(text);
        Debug.Log("Share: " + text);
    }
}
