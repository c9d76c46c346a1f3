/*
 * Sets an overlay sprite's alpha at Start to mirror a saved toggle. Objects whose name contains
 * "music" follow SoundEnabled and all others follow SFXEnabled. A pref of 0 makes the overlay
 * opaque, and both prefs default to 1, which leaves it transparent.
 */
using UnityEngine;

public class SoundOffEffect : MonoBehaviour {
	public GameObject offEffect;
	
	// Use this for initialization
	public void Start () {
		if ( name.Contains( "music" ) && SPlayerPrefs.GetInt( "SoundEnabled", 1 ) == 0 )
			offEffect.GetComponent<SpriteRenderer>().color = new Color( 1f, 1f, 1f, 1f );
		else if ( name.Contains( "music" ) )
			offEffect.GetComponent<SpriteRenderer>().color = new Color( 1f, 1f, 1f, 0f );
		else if ( SPlayerPrefs.GetInt( "SFXEnabled", 1 ) == 0 )
			offEffect.GetComponent<SpriteRenderer>().color = new Color( 1f, 1f, 1f, 1f );
		else
			offEffect.GetComponent<SpriteRenderer>().color = new Color( 1f, 1f, 1f, 0f );
	}
}
