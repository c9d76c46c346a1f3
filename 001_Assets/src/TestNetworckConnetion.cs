using UnityEngine;
using System.Collections;
using System.Net;

public class TestNetworckConnetion : MonoBehaviour {

	public static bool isConnected { get; private set; }
	public static bool isChecked;
	// The name looked up to tell whether the device is online.
	public string hostName = "www.google.com";

	// Use this for initialization
	void Awake () 
	{
		isConnected = false;
		isChecked = false;
	}

	void Start(){
		StartCoroutine ("Test");
	}

	IEnumerator Test () 
	{
		yield return new WaitForEndOfFrame();

		try
		{
			isChecked = true;

			// Any failure of this lookup counts as offline; its result is unused.
			Dns.GetHostEntry(hostName);
			isConnected = true;
		}
		catch
		{
			isChecked = true;

			isConnected = false;
		}
	}
}
