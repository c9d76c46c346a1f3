/*
 * Listens for Parse push notifications, shows an incoming alert in a label, reveals a button and
 * hands the raw payload to an Android helper class. On Awake it also sends the device's UTC offset
 * to a cloud function, then runs a second cloud function once per install. Pressing P asks a cloud
 * function to send a push, and CloseButton hides the button again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Parse;
using Facebook.MiniJSON;
using UnityEngine.UI;
using System;

public class PushBehaviour : MonoBehaviour
{
		// The handler added in Awake, taken off the static event again in OnDestroy.
		EventHandler<ParsePushNotificationEventArgs> pushReceived;

		void Awake ()
		{
				ParsePush.ParsePushNotificationReceived += pushReceived = (sender, args) => {
			
						AndroidJavaClass parsePlugin = new AndroidJavaClass ("com.parse.ParsePushUnityHelper");
						AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
						AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");

			// A payload with an alert key fills the label and shows the button, and every payload
			// then goes on to the Android helper.
			IDictionary dataDict  =  Json.Deserialize( args.StringPayload) as IDictionary; 

			if (dataDict.Contains("alert"))
			{
				label.text = dataDict["alert"].ToString();

				button.active = true;
			}



						parsePlugin.CallStatic ("handleParsePushNotificationReceived", currentActivity, args.StringPayload);
				};

		


				// Only the whole-hour part of the offset is sent, so UTC+5:30 gives 5 and UTC-3:30
				// gives -3.
				IDictionary<string, object> dictionary = new Dictionary<string, object>{
						{"timeZone",TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).Hours}
				};


			
					ParseCloud.CallFunctionAsync<IDictionary<string, object>> ("updateInstallation", dictionary).ContinueWith (t => {
							
				// Runs after updateInstallation ends, whether it succeeded or not, and the stored
				// firstPlay flag limits tomorrowIn18 to the first launch.
				if (string.IsNullOrEmpty( SPlayerPrefs.GetString("firstPlay")))
			{
				ParseCloud.CallFunctionAsync<IDictionary <string, object>> ("tomorrowIn18", null);

				SPlayerPrefs.SetString("firstPlay", "done");
				SPlayerPrefs.Save();
			}
						});
		}


	

	public void SendPush() {
        var dictionary = new Dictionary<string, object> {
			{"timeZone",TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).Hours}
		};

        Debug.Log("Sending Push request");
        var task = ParseCloud.CallFunctionAsync <IDictionary<string, object>>("sendPush", dictionary);
        task.ContinueWith(t => {
            var result = t.Result;
        });
    }

    public void CloseButton()
    {
		button.active = false;
    }

	void OnDestroy()
	{
		ParsePush.ParsePushNotificationReceived -= pushReceived;
	}

	public UnityEngine.Transform button;
	public UnityEngine.UI.Text label;

	void Update()
	{
		if (Input.GetKeyDown (KeyCode.P)) {

			SendPush ();
		}
	}

}
