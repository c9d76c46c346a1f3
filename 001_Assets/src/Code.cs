/*
 * App42 callback. On success it casts the result to PushNotification and stores its expiry text in
 * the static response field; on error it stores the exception text instead. Constants holds App42
 * user, key and device-type values.
 */
using com.shephertz.app42.paas.sdk.csharp;
using System;
using UnityEngine;
using UnityEngine.UI;


public class Callback: App42CallBack
{
    public static string response="response";
    public void OnSuccess(object obj)
    {
        com.shephertz.app42.paas.sdk.csharp.pushNotification.PushNotification PushNotification = (com.shephertz.app42.paas.sdk.csharp.pushNotification.PushNotification)obj;

        // The assignment inside Debug.Log both stores the expiry text and logs it.
        Debug.Log(response = PushNotification.GetExpiry().ToString());
    }
    public void OnException(Exception ex)
    {
        Debug.Log("EDITEOR---" + ex.ToString());
        response = ex.ToString();
    }
}
public class Constants
{
    public static String UserId = "User1";
    public const String ApiKey = "YOUR_APP42_API_KEY";
    public const String SecretKey = "YOUR_APP42_SECRET_KEY"; 
    
    public static String RemoteUserid = string.Empty;
    public const String deviceType = "WP7";
}
