using UnityEngine;

public class LetterAnimation : MonoBehaviour {

	public float alpha;

	// Use this for initialization
	void Start () {

		// Tiles begin fully opaque; lowering alpha fades them.
		alpha = 1;
	
	}
	
	// Update is called once per frame
	void Update () {

		// Alpha is reapplied every frame so outside changes show at once.
		GetComponent<SpriteRenderer>().material.SetColor("_Color", new Color(1, 1, 1, alpha));
	
	}
}
