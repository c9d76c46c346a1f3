using UnityEngine;

public class TutorialHand : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Removes the hand once the tutorial flag reads 1.
		if ( Game.instance.TutorialCompleted == 1 )
			Destroy(gameObject);
	}
}
