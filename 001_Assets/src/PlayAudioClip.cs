/*
 * Adds its own AudioSource in Start from the inspector settings, then plays it on start, on
 * enable, on click or through Play. With sound set, Update follows UIManager's soundEnabled,
 * pausing and resuming as it changes. destroyAfterEnd removes the object after one clip length.
 */
using UnityEngine;

public class PlayAudioClip : MonoBehaviour 
{
	public AudioClip clip;
	public AudioSource source;
	public bool playOnStart = true;
	public bool playOnAwakeSource = true;
	public bool destroyAfterEnd = false;
	public bool playOnMouseDown = true;
	public bool loop = false;
	public bool sound = false;
	public bool sfx = false;
	public float volume = 1.0f;
	private bool isPlay = false;
	public bool playOnEnable = false;


	private void Start () 
	{
		// An AudioSource assigned in the inspector is replaced by this new component.
		source = gameObject.AddComponent<AudioSource>();
		source.volume = 1.0f;
		source.clip = clip;
		source.loop = loop;
		source.playOnAwake = playOnAwakeSource;
		source.volume = volume;

		if (playOnStart)
			Play();

		if (destroyAfterEnd)
			Invoke("DestroyGameObject", clip.length);
	}
	
	private void OnEnable()
	{
		// OnEnable runs before Start on the first activation, while source is still null, so only
		// later re-enables play here.
		if (UIManager.instant.sfxEnabled && playOnEnable && source)
			Play();
	}


	private void Update () 
	{
		if (sound)
		{
			if (!UIManager.instant.soundEnabled && isPlay)
				Pause();

			if (UIManager.instant.soundEnabled && !isPlay)
				Play();
		}
	}


	public void Play()
	{
		isPlay = true;

		if (source)
		{
			source.Play();
		}
	}


	public void Pause()
	{
		isPlay = false;

		if (source)
		{
			source.Pause();
		}
	}


	private void OnMouseDown()
	{
		if (playOnMouseDown)
			Play();
	}


	private void DestroyGameObject()
	{
		Destroy(gameObject);
	}
}
