/*
 * On start, subscribes to Google Play connection changes and waits until the end of the first
 * frame. It then connects to Google Play Games, except in the first session, and loads
 * achievements once connected.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class GoogleServices : MonoBehaviour {

	// Use this for initialization
	void Start () {	
		GooglePlayConnection.ActionConnectionStateChanged += OnConnectionStateChanged;
		StartCoroutine(LoginInGooglePlayGames());
	}
	
	
	IEnumerator LoginInGooglePlayGames () {
		yield return new WaitForEndOfFrame();
		
		// The first session only records that it has happened, so connecting starts from the
		// second session on.
		if (SPlayerPrefs.GetInt("first_session_google_play_connection", 0) == 0) {
			SPlayerPrefs.SetInt("first_session_google_play_connection", 1);
				//Do not connect to google play on the first session
		} else {
			GooglePlayConnection.instance.connect();
		}
    }

	void OnConnectionStateChanged (GPConnectionState state) {
		switch (state) {
		case GPConnectionState.STATE_CONNECTED:
			GooglePlayManager.instance.LoadAchievements();
			break;
		}
		
    }
}
