/*
 * Static class that holds only a private, empty CaptureScreenshot method.
 */
using UnityEngine;

namespace Assets.ZenraNo.UI
{
    public static class BUtils
    {
        static void CaptureScreenshot()
        {
        }
    }
}
