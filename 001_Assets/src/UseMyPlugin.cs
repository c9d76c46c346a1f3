/*
 * NotificationType names byte codes 0, 1 and 2 for toast, tile and raw notifications. UseMyPlugin
 * builds a full-width, 100-pixel-high rectangle and a centred, word-wrapped 16-point style in
 * Start, but OnGUI is empty, so nothing is drawn with them.
 */
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.pushNotification;
using System;
using UnityEngine;

public class NotificationType
{
    public const byte TOAST = 0;
    public const byte TILE = 1;
    public const byte RAW = 2;
}

public class UseMyPlugin : MonoBehaviour
{

    public String app42Response = string.Empty;

    public const string UnityRegistrationMethod = "StoreDeviceId";
    private Rect m_ScreenRectangle;
    private GUIStyle m_GUIStyle;
    private byte mNotificationType;

    private string message = "No Message yet";
    private string myMsg = "Hi I am using Push App42";

    void Start()
    {

        m_ScreenRectangle = new Rect(0, 0, Screen.width, 100);
        m_GUIStyle = new GUIStyle();
        m_GUIStyle.fontSize = 16;
        m_GUIStyle.alignment = TextAnchor.MiddleCenter;
        m_GUIStyle.wordWrap = true;
    }

    void OnGUI()
    {
    }
}
