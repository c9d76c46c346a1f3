using UnityEngine;

/// <summary>
/// The bridge to the platform plugins: the small banner ad goes to AdsManager, and sharing does
/// nothing, since no sharing plugin is part of this build.
/// </summary>
public class PluginsManager : MonoBehaviour
{
    public static PluginsManager instant;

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
    }
}
