/*
 * Fades the gameplay background music as the character nears this object from the left. While the
 * object is 0 to 3500 units ahead on the x axis, the volume of the cave or cemetery track's
 * AudioSource is set to that distance divided by 3500. Outside that range the volume goes back to
 * 1.
 */
using UnityEngine;

public class GameplaySoundVolumeController : MonoBehaviour {

	private GameObject gameplaySound;
	/// <summary>
	/// Stays null until Game.instance has a character; Update keeps retrying each frame until it
	/// does.
	/// </summary>
	private Transform character;

	// Use this for initialization
	void Start () {
		if (Game.instance.character != null)
			character = Game.instance.character.transform;
	}
	
	// Update is called once per frame
	void Update () {
		if (character) {
			float offset = transform.position.x - character.position.x;
			// For example, an offset of 1750 gives a volume of 0.5, and the sound fades out as the
			// character closes in.
			if (offset > 0f && offset < 3500f) {
				if (LocationsController.instance.currentLocation == LocationsController.LocationType.CAVE) {
					if (gameplaySound == null)
						gameplaySound = GameObject.Find("BGSound_Gameplay");
					gameplaySound.GetComponent<AudioSource>().volume = offset / 3500f;
				}
				if (LocationsController.instance.currentLocation == LocationsController.LocationType.CEMETERY) {
					if (gameplaySound == null)
						gameplaySound = GameObject.Find("BGSound_Gameplay2");
					gameplaySound.GetComponent<AudioSource>().volume = offset / 3500f;
				}
			} else {
				if (gameplaySound != null)
					gameplaySound.GetComponent<AudioSource>().volume = 1f;
				// Dropping the cached object makes the next fade look up the track again, so a
				// location change picks up the other track.
				gameplaySound = null;
			}
		} else if (Game.instance.character != null) {
			character = Game.instance.character.transform;
		}
	}
}
