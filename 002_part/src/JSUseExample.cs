/*
 * Draws a Connect button and logs incoming connect and disconnect messages.
 */
using UnityEngine;

[System.Serializable]
public class JSUseExample : MonoBehaviour {
	
	public void OnGUI()
    {
        if (GUI.Button(new Rect(10, 70, 200, 70), "Connect")) 
		{
            // Reaches every component on this GameObject; if none defines it, Unity logs an error.
            gameObject.SendMessage("ConnectToPlaySertivce");
		}
    }
	public void PlayerConnectd()
	{
		Debug.Log("Player Connected Event received");
	}
	public void PlayerDisconected()
	{ 
		Debug.Log("Player Disconected Event received");
	}
	public void Main () {
	
	}
}
