using UnityEngine;

public class Letter : MonoBehaviour {

	public char letter = ' ';

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

		// A space means no letter yet; polling stops once a letter is taken, so each tile takes
		// exactly one.
		if (letter==' ' && GameObject.Find("word")!=null)
		{
			letter = GameObject.Find("word").GetComponent<Word>().GetPassiveLetter();
			gameObject.GetComponent<TextMesh>().text = letter.ToString();
		}
	
	}
}
