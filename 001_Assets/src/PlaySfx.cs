/*
 * Plays a clip once on a given AudioSource, on demand or on click, and only while UIManager
 * reports sound effects enabled.
 */
using UnityEngine;

public class PlaySfx : MonoBehaviour 
{
	public AudioClip clip;
	public AudioSource sourceObject;
	public bool playOnMouseDown;


	private void Start () 
	{
		sourceObject.volume = 1.0f;
		sourceObject.clip = clip;
		sourceObject.loop = false;
		sourceObject.playOnAwake = false;
	}


	public void Play()
	{
		if (UIManager.instant.sfxEnabled)
		sourceObject.Play();
	}


	private void OnMouseDown()
	{
		if (playOnMouseDown)
			Play();
	}
}
